/*
 * Stand-in for the device's native sharing plugin, which can't be had here. The build compiles it
 * with gcc into lib__Internal.so, which .NET loads for [DllImport("__Internal")]. It does the
 * device's part on this machine: the share sheet and the mail composer print what they are given,
 * the gallery copies the image into Gallery/<folder>/, and each answers through the callback that
 * Init gave. A given image or attachment that is missing is a failure.
 */
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef void (*ShareCallback)(int success, const char *extraInformation);

static ShareCallback s_callback;
/* SharingAuthorisationStatus: 0 NotDetermined until the first gallery save asks, then 1 Granted. */
static int s_authorisationStatus;

static const char *Text(const char *text)
{
    return text ? text : "";
}

static void Answer(int success, const char *extraInformation)
{
    fflush(stdout);
    if (s_callback) s_callback(success, extraInformation);
}

/* Answers failure when a file is given that is not there; returns whether it is fine. */
static int CheckFile(const char *path)
{
    char message[4200];

    if (path == NULL || path[0] == '\0' || access(path, R_OK) == 0) return 1;
    snprintf(message, sizeof message, "missing file %s", path);
    Answer(0, message);
    return 0;
}

void _NativeSharingInit(ShareCallback callback)
{
    s_callback = callback;
}

void _NativeSharingPost(const char *imagePath, const char *message, const char *emailSubject)
{
    printf("[device] share sheet: message \"%s\", image \"%s\", e-mail subject \"%s\"\n", Text(message), Text(imagePath), Text(emailSubject));
    if (CheckFile(imagePath)) Answer(1, "shared");
}

void _NativeSharingSendEmail(const char *recipient, const char *subject, const char *message, const char *attachmentPath)
{
    printf("[device] mail composer: to \"%s\", subject \"%s\", message \"%s\", attachment \"%s\"\n", Text(recipient), Text(subject), Text(message), Text(attachmentPath));
    if (CheckFile(attachmentPath)) Answer(1, "sent");
}

void _NativeSharingSaveImageToGallery(const char *imagePath, const char *filename, const char *description, const char *folder)
{
    char target[4200];
    const char *name;
    FILE *in, *out;
    char buffer[8192];
    size_t count;

    s_authorisationStatus = 1;
    printf("[device] gallery: image \"%s\", title \"%s\", description \"%s\", folder \"%s\"\n", Text(imagePath), Text(filename), Text(description), Text(folder));
    if (imagePath == NULL || imagePath[0] == '\0')
    {
        Answer(0, "no image given");
        return;
    }
    if (!CheckFile(imagePath)) return;

    mkdir("Gallery", 0755);
    snprintf(target, sizeof target, "Gallery/%s", Text(folder));
    mkdir(target, 0755);
    name = strrchr(imagePath, '/');
    snprintf(target, sizeof target, "Gallery/%s/%s", Text(folder), name ? name + 1 : imagePath);

    in = fopen(imagePath, "rb");
    out = fopen(target, "wb");
    if (in == NULL || out == NULL)
    {
        if (in) fclose(in);
        if (out) fclose(out);
        Answer(0, target);
        return;
    }
    while ((count = fread(buffer, 1, sizeof buffer, in)) > 0) fwrite(buffer, 1, count, out);
    fclose(in);
    fclose(out);
    Answer(1, target);
}

int _NativeSharingGetAuthorisationStatus(void)
{
    return s_authorisationStatus;
}

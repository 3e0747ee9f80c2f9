using UnityEngine;

/// <summary>
/// Interface that will answer to every frame
/// </summary>
public interface ICursorListener
{
    /// <summary>
    /// Game and UI enable flags are independent; together with SetIsOverUI they decide whether
    /// clicks count as enabled.
    /// </summary>
    void EnableGameCursor();
    void DisableGameCursor();
    void EnableUICursor();
    void DisableUICursor();
    void ShowClickedCursor();
    void ShowDefaultCursor();
    void OnUpdate(Vector2 screenPosition);
    void SetIsOverUI(bool state);

    void ShowCursor();
    void HideCursor();
}

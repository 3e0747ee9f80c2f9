/*
 * Tests the orientation override components, which copy a component's current values into a
 * portrait or a landscape slot and later write one slot back. IsDataPortrait and IsDataLandscape
 * tell which slot matches the live values. IsDataInSync is true when that slot also matches the
 * screen's orientation, which is landscape at the default 1920 × 1080. The material property
 * overrides hold one list of name and value pairs per orientation, mirror the names across when
 * either list changes, and check names against the shader's declared properties.
 */
using System.Collections.Generic;
using GarriRa;
using UnityEngine;
using Xunit;
using FloatPair = GarriRa.OrientationMaterialFloatPropertyOverride.PropertyPair;
using VectorPair = GarriRa.OrientationMaterialVector3PropertyOverride.PropertyPair;

public class OrientationOverrideTests : SceneTest
{
    [Fact]
    public void ColliderOverridesStoreAndApplyEachOrientation()
    {
        var box = new GameObject().AddComponent<OrientationBoxColliderOverride>();
        var boxCollider = box.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(1, 2, 1);
        box.CopyBoxColliderValuesToPortrait();
        boxCollider.size = new Vector3(3, 1, 1);
        box.CopyBoxColliderValuesToLandscape();

        box.ApplyPortraitOverrides();
        Assert.Equal(new Vector3(1, 2, 1), boxCollider.size);
        Assert.True(box.IsDataPortrait());
        // Portrait values on a landscape screen: the data is portrait but not in sync.
        Assert.False(box.IsDataInSync());
        box.ApplyLandscapeOverridesBatch("label");
        Assert.Equal(new Vector3(3, 1, 1), boxCollider.size);
        Assert.True(box.IsDataLandscape() && box.IsDataInSync());

        var sphere = new GameObject().AddComponent<OrientationSphereColliderOverride>();
        var sphereCollider = sphere.GetComponent<SphereCollider>();
        sphereCollider.center = new Vector3(0, 1, 0);
        sphere.CopySphereColliderValuesToPortrait();
        // Portrait keeps the default radius of 0.5 with centre (0, 1, 0); landscape has centre
        // zero and radius 3.
        sphereCollider.center = Vector3.zero;
        sphereCollider.radius = 3;
        sphere.CopySphereColliderValuesToLandscape();

        // With the screen turned to portrait, applying portrait now counts as in sync.
        Host.SetScreen(1080, 1920);
        sphere.ApplyPortraitOverridesBatch("label");
        Assert.Equal(new Vector3(0, 1, 0), sphereCollider.center);
        Assert.Equal(0.5f, sphereCollider.radius);
        Assert.True(sphere.IsDataPortrait() && !sphere.IsDataLandscape() && sphere.IsDataInSync());
    }

    [Fact]
    public void CameraOverrideMovesClipPlanes()
    {
        var cameraOverride = new GameObject().AddComponent<OrientationCameraOverride>();
        var camera = cameraOverride.GetComponent<Camera>();
        camera.farClipPlane = 500;
        // Portrait takes the default near plane of 0.3 with a far plane of 500; landscape gets 1
        // and 2000.
        cameraOverride.CopyCameraDataToPortraitOverride();
        camera.nearClipPlane = 1;
        camera.farClipPlane = 2000;
        cameraOverride.CopyCameraDataToLandscapeOverride();

        cameraOverride.ApplyPortraitOverrides();
        Assert.Equal((0.3f, 500f), (camera.nearClipPlane, camera.farClipPlane));
        Assert.True(cameraOverride.IsDataPortrait() && !cameraOverride.IsDataInSync());
        cameraOverride.ApplyLandscapeOverrides();
        Assert.Equal((1f, 2000f), (camera.nearClipPlane, camera.farClipPlane));
        Assert.True(cameraOverride.IsDataLandscape() && cameraOverride.IsDataInSync());
    }

    [Fact]
    public void MaterialOverrideSwapsTheSharedMaterial()
    {
        var renderer = new GameObject().AddComponent<Renderer>();
        var materialOverride = renderer.gameObject.AddComponent<OrientationMaterialOverride>();
        var tall = new Material(new Shader("Tall"));
        var wide = new Material(new Shader("Wide"));
        renderer.sharedMaterial = tall;
        materialOverride.CopyRendererMaterialToPortraitOverride();
        renderer.sharedMaterial = wide;
        materialOverride.CopyRendererMaterialToLandscapeOverride();

        materialOverride.ApplyPortraitOverrides();
        // The override stores and reassigns the material instances themselves, not copies.
        Assert.Same(tall, renderer.sharedMaterial);
        Assert.True(materialOverride.IsDataPortrait());
        materialOverride.ApplyLandscapeOverrides();
        Assert.Same(wide, renderer.sharedMaterial);
        Assert.True(materialOverride.IsDataInSync());
    }

    [Fact]
    public void MaterialPropertyOverridesStoreAndApplyTheListedProperties()
    {
        var material = new Material(new Shader("Glow", "_Glow", "_Offset"));
        var floats = new GameObject().AddComponent<OrientationMaterialFloatPropertyOverride>();
        Host.SetField(floats, "_material", material);
        // Only the portrait list is given; OnPortraitOverridesChanged mirrors its names into the
        // landscape list, so both slots can hold _Glow.
        Host.SetField(floats, "_propertyPairsPortrait", new List<FloatPair> { new FloatPair { propertyName = "_Glow" } });
        floats.OnPortraitOverridesChanged();
        material.SetFloat("_Glow", 0.25f);
        floats.CopyMaterialPropertyValueToPortraitOverride();
        material.SetFloat("_Glow", 0.75f);
        floats.CopyMaterialPropertyValueToLandscapeOverride();

        floats.ApplyPortraitOverrides();
        Assert.Equal(0.25f, material.GetFloat("_Glow"));
        Assert.True(floats.IsDataPortrait() && !floats.IsDataLandscape());
        floats.ApplyLandscapeOverrides();
        Assert.Equal(0.75f, material.GetFloat("_Glow"));
        // _Glow is declared by the shader, so the mirrored landscape pair is valid.
        Assert.True(floats.IsDataInSync() && floats.IsLandscapeDataValid());

        var vectors = new GameObject().AddComponent<OrientationMaterialVector3PropertyOverride>();
        Host.SetField(vectors, "_material", material);
        Host.SetField(vectors, "_propertyPairsLandscape", new List<VectorPair> { new VectorPair { propertyName = "_Offset", propertyValue = new Vector3(2, 0, 0) } });
        // Mirrors _Offset into the portrait list, whose value is then taken from the material as
        // (0, 3, 0).
        vectors.OnLandscapeOverridesChanged();
        material.SetVector("_Offset", new Vector3(0, 3, 0));
        vectors.CopyMaterialPropertyValueToPortraitOverride();

        vectors.ApplyLandscapeOverrides();
        Assert.Equal(new Vector3(2, 0, 0), (Vector3)material.GetVector("_Offset"));
        Assert.True(vectors.IsDataLandscape() && !vectors.IsDataPortrait());
        vectors.ApplyPortraitOverrides();
        Assert.Equal(new Vector3(0, 3, 0), (Vector3)material.GetVector("_Offset"));
        Assert.True(vectors.IsPortraitDataValid());
    }

    [Fact]
    public void ChangedListsResizeTheOtherKeepingItsValues()
    {
        var floats = new GameObject().AddComponent<OrientationMaterialFloatPropertyOverride>();
        var portrait = new List<FloatPair> { new FloatPair { propertyName = "_A", propertyValue = 1 }, new FloatPair { propertyName = "_B" } };
        var landscape = new List<FloatPair> { new FloatPair { propertyName = "_Old", propertyValue = 5 } };
        Host.SetField(floats, "_propertyPairsPortrait", portrait);
        Host.SetField(floats, "_propertyPairsLandscape", landscape);

        // The landscape list grows to two entries with portrait's names. Its existing value 5
        // stays at index 0 and the new entry starts at 0; portrait's value 1 is not copied.
        floats.OnPortraitOverridesChanged();
        Assert.Equal(new[] { ("_A", 5f), ("_B", 0f) }, landscape.ConvertAll(p => (p.propertyName, p.propertyValue)));

        portrait.RemoveAt(1);
        // Removing _B from portrait trims the landscape list to one entry.
        floats.OnPortraitOverridesChanged();
        Assert.Equal(new[] { ("_A", 5f) }, landscape.ConvertAll(p => (p.propertyName, p.propertyValue)));

        var vectors = new GameObject().AddComponent<OrientationMaterialVector3PropertyOverride>();
        var vectorPortrait = new List<VectorPair> { new VectorPair { propertyName = "_A" } };
        Host.SetField(vectors, "_propertyPairsPortrait", vectorPortrait);
        // The landscape list is left as it starts, empty, so mirroring it empties the portrait
        // list.
        vectors.OnLandscapeOverridesChanged();
        Assert.Empty(vectorPortrait);
    }

    [Fact]
    public void NamesMissingFromTheMaterialAreInvalidAndNotCompared()
    {
        var material = new Material(new Shader("Glow", "_Glow"));
        var floats = new GameObject().AddComponent<OrientationMaterialFloatPropertyOverride>();
        Host.SetField(floats, "_material", material);
        Host.SetField(floats, "_propertyPairsPortrait", new List<FloatPair>
        {
            new FloatPair { propertyName = "_Glow" },
            new FloatPair { propertyName = "_Missing", propertyValue = 9 }
        });
        // _Missing is not declared by the shader, so the portrait list is invalid; the landscape
        // list, never mirrored here, is invalid as well.
        Assert.False(floats.IsPortraitDataValid());
        Assert.False(floats.IsLandscapeDataValid());
        // Still portrait: _Glow matches the material's unset value of 0, and _Missing is skipped,
        // though its 9 would not match.
        Assert.True(floats.IsDataPortrait());

        var vectors = new GameObject().AddComponent<OrientationMaterialVector3PropertyOverride>();
        Host.SetField(vectors, "_propertyPairsPortrait", new List<VectorPair> { new VectorPair { propertyName = "_Glow" } });
        // With no material assigned, even _Glow counts as invalid.
        Assert.False(vectors.IsPortraitDataValid());
    }
}

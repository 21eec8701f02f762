/*
 * Checks shared helpers: a log line with a coloured tag, replacing one slot of a renderer's
 * material array, the capsule gizmo drawn for a player's movement, and the tooltip an asset
 * palette entry exposes.
 */
using System.Linq;
using BranoTor.AssetPalette.Runtime;
using UnityEngine;
using Xunit;

public class GameToolsTests : SceneTest
{
    [Fact]
    public void LogLineMaterialSwapAndControllerCapsule()
    {
        GameTools.ShowLog("STORAGE", "saved", Color.red);
        // Color.red is written as hex FF0000 inside a color tag around the bracketed tag name.
        Assert.Contains("<color=#FF0000>[STORAGE]</color> saved", logs);

        MeshRenderer renderer = new GameObject("Box").AddComponent<MeshRenderer>();
        Material first = new Material(), second = new Material(), swapped = new Material();
        renderer.materials = new[] { first, second };
        // Slot 1 is replaced and slot 0 keeps its material.
        GameTools.ChangeMaterial(renderer, swapped, 1);
        Assert.Equal(new[] { first, swapped }, renderer.materials);

        GameObject go = new GameObject("Player");
        // Kept inactive until data and Movement are assigned, so start-up sees both.
        go.SetActive(false);
        Player player = go.AddComponent<Player>();
        player.data = ScriptableObject.CreateInstance<PlayerData>();
        player.data.walkSpeed = player.data.runSpeed = player.data.crouchSpeed = new MovementSpeed(2f, 2f, 2f);
        player.Movement = go.AddComponent<PlayerMovement>();
        go.SetActive(true);
        Engine.Frame(1f / 60f);

        // The gizmo lines must span from the player's feet at its own y up to y plus standHeight,
        // within 3 decimals.
        Engine.DrawGizmos();
        float bottom = Gizmos.Lines.Min(l => Mathf.Min(l.from.y, l.to.y));
        float top = Gizmos.Lines.Max(l => Mathf.Max(l.from.y, l.to.y));
        Assert.Equal(go.transform.position.y, bottom, 3);
        Assert.Equal(go.transform.position.y + player.data.standHeight, top, 3);
    }

    private class PaletteEntry : ScriptableObject, IAssetPaletteTooltip
    {
        public string description;
        public string Tooltip => description;
    }

    [Fact]
    public void PaletteAssetGivesItsTooltip()
    {
        PaletteEntry entry = ScriptableObject.CreateInstance<PaletteEntry>();
        entry.description = "Oak door, opens inward";
        IAssetPaletteTooltip tooltip = entry;
        Assert.Equal("Oak door, opens inward", tooltip.Tooltip);
    }
}

/*
 * Declares one read-only property through which implementing types expose tooltip text.
 */
using UnityEngine;

namespace BranoTor.AssetPalette.Runtime
{
    public interface IAssetPaletteTooltip
    {
        string Tooltip { get; }
    }
}

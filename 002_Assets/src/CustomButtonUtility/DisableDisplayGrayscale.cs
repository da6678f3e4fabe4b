/*
 * Marks a disabled button by moving one sprite onto its monotone atlas, and back to the color
 * atlas when enabled, through the shared AtlasResources instance.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public class DisableDisplayGrayscale : IDisableDisplayComponent
    {
        /// <summary>
        /// モノトーンにする対象のスプライトたち
        /// </summary>
        [SerializeField]
        UISprite m_sprite;

        #region IDisableDisplayComponent
        /// <summary>
        /// モノトーンにするか判定するための値
        /// </summary>
        public override bool is_enabled
        {
            set
            {
                if (value)
                {
                    AtlasResources.inst.ChangeAtlasMonotoneToColor(m_sprite);
                }
                else
                {
                    AtlasResources.inst.ChangeAtlasColorToMonotone(m_sprite);
                }
            }
        }
        #endregion
    }
}

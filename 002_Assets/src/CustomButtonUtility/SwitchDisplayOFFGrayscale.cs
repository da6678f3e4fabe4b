/*
 * Shows the off state by moving a sprite onto its monotone atlas and the on state by moving it
 * back to color, through AtlasResources.inst.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public class SwitchDisplayOFFGrayscale : ISwitchDisplayComponent
    {
        [SerializeField]
        UISprite m_sprite;

        #region ISwitchDisplayComponent
        public override bool is_on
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

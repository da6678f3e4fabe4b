/*
 * Waits a fixed time, and a negative duration is replaced by the AutoGuidePauseTime constant. The
 * constant is loaded into a static on first construction and stays 0.5 seconds if no entry is
 * found.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using UnityEngine;
    using Torrelix.AutoGuide.ActionNode;

    public class PauseActionNode : WaitForSecondsActionNode
    {
        private static bool IsLoadedConst = false;
        public PauseActionNode(float duration = -1) 
        {
            if (!IsLoadedConst)
            {
                LoadConsts();
            }

            Duration = duration;
        }

        public static float CONST_AUTOGUIDE_PAUSE_TIME = 0.5f;
        private static void LoadConsts()
        {
            ConstElement ce = GlobalResources.instance.constData.Find("AutoGuidePauseTime");

            if (ce != null)
            {
                // Invariant culture keeps the decimal point parsing the same on every device
                // locale.
                CONST_AUTOGUIDE_PAUSE_TIME = float.Parse(ce.value[0], System.Globalization.CultureInfo.InvariantCulture);
            }

            IsLoadedConst = true;
        }

        /// <summary>
        /// Example: new PauseActionNode() passes -1, so the wait becomes the loaded constant.
        /// Because this property hides the base one, only sets made through this type get the
        /// substitution.
        /// </summary>
        public new float Duration
        {
            get => base.Duration;
	        set
	        {
				if (value < 0)
				{
					base.Duration = CONST_AUTOGUIDE_PAUSE_TIME;
				}
				else
				{
					base.Duration = value;
				}

			}
        }
    }
}

/*
 * Shows whichever of three objects matches the device's internet reachability: none, carrier data
 * or local area network. Init starts endless rotation tweens on the two connected icons and
 * applies the current state; ConfirmState, called by its owner, redraws only when the object is
 * active and reachability differs from the last state applied.
 */
using UnityEngine;

namespace UGUI
{
    public class NetIndicator : MonoBehaviour
    {
        [SerializeField]
        private GameObject notReachableObj;

        [SerializeField]
        private GameObject reachableViaCarrierDataNetworkObj;

        [SerializeField]
        private GameObject reachableViaLocalAreaNetworkObj;

        private NetworkReachability preState;

        public void Init()
        {
            uTools.TweenRotation tweenRotation = uTools.TweenRotation.Begin(reachableViaCarrierDataNetworkObj, Vector3.zero, new Vector3(0f, 0f, -180f), 1f);
            tweenRotation.style = uTools.Tweener.Style.Loop;
            uTools.TweenRotation tweenRotation2 = uTools.TweenRotation.Begin(reachableViaLocalAreaNetworkObj, Vector3.zero, new Vector3(0f, 0f, -180f), 1f);
            tweenRotation2.style = uTools.Tweener.Style.Loop;
            UpdateState();
        }

        public void ConfirmState()
        {
            if (base.gameObject.activeSelf && Application.internetReachability != preState)
            {
                UpdateState();
            }
        }

        private void UpdateState()
        {
            // Each object is on only for its own value, so exactly one of the three stays active;
            // preState then records what was shown.
            notReachableObj.SetActive(Application.internetReachability == NetworkReachability.NotReachable);
            reachableViaCarrierDataNetworkObj.SetActive(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);
            reachableViaLocalAreaNetworkObj.SetActive(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
            preState = Application.internetReachability;
        }
    }
}

/*
 * Popup panel whose active state is its own GameObject's active flag. Activating and deactivating
 * toggle that flag after the base step, and the back key closes the popup.
 */
using UnityEngine;

namespace VelvoMex
{
    public abstract class PopupBase : PanelBase
    {
        public override bool IsActive
        {
            get
            {
                // activeSelf ignores parents, so a popup under an inactive parent still reports
                // active.
                return cachedGameObject.activeSelf;
            }
        }

        public override void Activate()
        {
            base.Activate();
            cachedGameObject.SetActive(true);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            cachedGameObject.SetActive(false);
        }

        public override void OnBackKeyPressed()
        {
            base.OnBackKeyPressed();
            Deactivate();
        }
    }

}

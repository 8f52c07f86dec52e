/*
 * Screen panel that shows and hides by toggling its GameObject after the base step. The back key
 * hides the screen itself, and IsActive is left to PanelBase.
 */
using UnityEngine;
namespace VelvoMex
{
    public abstract class ScreenBase : PanelBase
    {

        #region Public Methods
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

        #endregion Public Methods
    }

}

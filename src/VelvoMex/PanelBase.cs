using UnityEngine;
using VelvoMex.Interface;

namespace VelvoMex
{
    /// <summary>
    /// Base of screens and popups. The factories call these; ScreenBase and PopupBase switch the
    /// object on and off themselves, so the defaults here do nothing.
    /// </summary>
    public abstract class PanelBase : CustomBehaviour, IPanel, IScreenControl
    {
        public virtual bool IsActive
        {
            get
            {
                return cachedGameObject.activeSelf;
            }
        }

        public virtual void Init()
        {
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual void OnBackKeyPressed()
        {
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }
    }
}

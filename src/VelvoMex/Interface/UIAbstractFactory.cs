using System;
using System.Collections;
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;

/// <summary>
/// Holds the panels below this object, inactive ones too, and opens and closes them by type.
/// Panels overlay each other: opening one hides no other. The open order keeps the panels opened
/// through this factory, the last one on top; a panel closed in any way leaves it.
/// </summary>
public abstract class UIAbstractFactory<TPanel> : MonoBehaviour where TPanel : PanelBase
{
    private List<TPanel> panels = new List<TPanel>();

    protected List<TPanel> openOrder = new List<TPanel>();

    protected virtual void Awake()
    {
        Init();
    }

    /// <summary>
    /// Registers the panels only; whether each starts active is left to the scene.
    /// </summary>
    protected virtual void Init()
    {
        panels.AddRange(GetComponentsInChildren<TPanel>(true));
    }

    /// <summary>
    /// The panel is active (its Awake done) when this returns; its OnShow runs a frame later,
    /// after its Start. An open panel is activated again and moves to the top.
    /// </summary>
    public T Activate<T>() where T : TPanel
    {
        T panel = m_Find<T>();
        if (null == panel)
            return null;

        openOrder.Remove(panel);
        openOrder.Add(panel);
        panel.Activate();
        StartCoroutine(CallBackRoutine(panel.OnShow));
        OnTopPanelChanged(TopPanel);
        return panel;
    }

    /// <summary>
    /// A panel that is not open is only taken out of the open order.
    /// </summary>
    public T Deactivate<T>() where T : TPanel
    {
        T panel = m_Find<T>();
        if (null == panel)
            return null;

        m_Close(panel);
        return panel;
    }

    /// <summary>
    /// The last opened panel that is still active, or null.
    /// </summary>
    protected TPanel TopPanel
    {
        get
        {
            for (int i = openOrder.Count - 1; i >= 0; i--)
            {
                if (null != openOrder[i] && openOrder[i].IsActive)
                    return openOrder[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Called when the top of the open order may have changed.
    /// </summary>
    protected virtual void OnTopPanelChanged(TPanel top)
    {
    }

    protected IEnumerator CallBackRoutine(Action callBack)
    {
        yield return null;
        callBack();
    }

    protected void m_Close(TPanel panel)
    {
        openOrder.Remove(panel);
        if (panel.IsActive)
        {
            panel.Deactivate();
            StartCoroutine(CallBackRoutine(panel.OnHide));
        }
        OnTopPanelChanged(TopPanel);
    }

    /// <summary>
    /// Panels that closed themselves (without the factory) leave the open order at the end of the
    /// frame.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (openOrder.RemoveAll(panel => null == panel || !panel.IsActive) > 0)
            OnTopPanelChanged(TopPanel);
    }

    private T m_Find<T>() where T : TPanel
    {
        foreach (TPanel panel in panels)
        {
            if (panel is T)
                return (T)panel;
        }
        Debug.Log("No panel of type " + typeof(T).Name + " under " + name);
        return null;
    }
}

/*
 * Joins the EventController registry: Initialise adds this object to allEvents and under its type
 * name, then looks that name up and calls RegisterEvents on the result, whose body here is empty.
 */
using UnityEngine;

public class GamePlayController : MonoBehaviour, IEventHandling
{

    #region EventRegister Methods


    public void Initialise()
    {
        EventController.allEvents.Add(this);
        EventController.AddClass(this.GetType().Name, this);
        IEventHandling Handler = EventController.GetClass(this.GetType().Name);
        Handler.RegisterEvents();

    }

    public void RegisterEvents()
    {

    }
    public void UnRegisterEvents()
    {

    }

    private void EventManager_GetInstance_onTurn()
    {

    }

    #endregion

}

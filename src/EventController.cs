using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class will auto add and call methods in the interface IEventHandlin
/// </summary>
public class EventController
{
    public static List<IEventHandling> allEvents = new List<IEventHandling>();

    /// <summary>
    ///     Tracking for event trigger 
    /// </summary>
    private static Dictionary<string , IEventHandling> _assemblyTracker = new Dictionary<string, IEventHandling>();

    /// <summary>
    /// Call for Every event to add the tracker here 
    /// </summary>
    /// <param name="classname">ClassName</param>
    /// <param name="classref">Refrence</param>
    public static void AddClass(string classname, IEventHandling classref)
    {
        // Dictionary.Add throws when the same class name is added twice.
        _assemblyTracker.Add(classname, classref);
    }

    /// <summary>
    /// Get the class reference
    /// </summary>
    /// <param name="name">Name of the class</param>
    /// <returns></returns>
    public static IEventHandling GetClass(string name)
    {
        // Throws KeyNotFoundException for a name that was never added.
        return _assemblyTracker[name];
    }

    /// <summary>
    ///  Use this to auto register every event create in the project 
    /// </summary>
    public static void RegisterEvents()
    {
        // Each handler registers its own events, in list order.
        foreach (IEventHandling events in allEvents)
        {
            events.RegisterEvents();
        }
    }
}

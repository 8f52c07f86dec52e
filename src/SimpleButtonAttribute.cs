using System;
using UnityEngine;

#region SimpleButton

/// <summary>
/// This can be set as a Method inside custom Editor, it adds a Button to call the method in the inspector view!
/// _FunctionToCall :Insert the name of the Method to call when the button is pressed
/// _type: Insert your class Name -> typeof(YOUR CLASS NAME)
/// _buttonName: Insert the name that you want to display on the button
/// --------------- Example -----------------------
/// [SimpleButton("ExampleMethod", typeof(ExampleAttributesNoPropertieDrawer), "Debug")]
/// [SimpleButton("EditorMethod", typeof(Example), "Unity stuff")]
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class SimpleButtonAttribute : PropertyAttribute {

    #region Members and Variables

    /// <summary>
    /// Paired with FunctionName to name the method the button calls; the constructors set both, and
    /// the public setters can change them later.
    /// </summary>
    private Type classType;
    private string buttonName = string.Empty;
    private string functionName = string.Empty;

    #endregion

    #region construors

    /// <summary>
    /// With no label argument, the method name doubles as the button text.
    /// </summary>
    public SimpleButtonAttribute(string _FunctionToCall, Type _type)
    {
        this.ButtonName = _FunctionToCall;
        this.FunctionName = _FunctionToCall;
        this.ClassType = _type;
    }
    /// <summary>
    /// Same as above, but the button shows buttonName instead of the method name.
    /// </summary>
    public SimpleButtonAttribute(string _FunctionToCall, Type _type, string buttonName) {
        this.ButtonName = buttonName;
        this.FunctionName = _FunctionToCall;
        this.ClassType = _type;
    }

    #endregion

    #region Getter & Setter

    public Type ClassType
    {
        get { return classType; }
        set { classType = value; }
    }
    public string ButtonName
    {
        get { return buttonName; }
        set { buttonName = value; }
    }
    public string FunctionName
    {
        get { return functionName; }
        set { functionName = value; }
    }
    #endregion
}
#endregion

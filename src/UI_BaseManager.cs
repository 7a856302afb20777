/*
 * Base for UI managers, with empty overridable enable, disable and update hooks that subclasses
 * fill in as needed.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UI_BaseManager : MonoBehaviour
{
    public virtual void DoOnDisable() {}
    public virtual void DoOnEnable() {}
    public virtual void DoUpdate() {}
}

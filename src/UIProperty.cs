/*
 * Carries a name, a curve and two untyped values on a UI object.
 */
using UnityEngine;

public class UIProperty : MonoBehaviour
{
	public string UIPropertyName = "Default";

    public AnimationCurve animationCurve;

    public object obj;

    public object obj2;
}

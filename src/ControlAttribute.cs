/*
 * Fills fields of a MonoBehaviour that carry ControlAttribute with objects found under its
 * GameObject. Process reads the attribute on each instance field and resolves it either by child
 * name through GetControl or by a relative path through GetControlByFullPath. The field type
 * decides whether the GameObject itself or a component of that type is stored.
 */
using System;
using System.Reflection;
using UnityEngine;
/// <summary>
/// 绑定属性增强
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ControlAttribute : Attribute
{
    #region 属性
    public string Name;
    public string FullPath;
    #endregion

    #region 构造
    public ControlAttribute()
    {
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// 处理
    /// </summary>
    /// <param name="behaviour"></param>
    public static void Process(MonoBehaviour behaviour)
    {
        Type t = behaviour.GetType();

        // Private fields declared in base classes are not returned here, so they are never bound.
        FieldInfo[] fields = t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        foreach (FieldInfo field in fields)
        {
            object[] attributes = field.GetCustomAttributes(typeof(ControlAttribute), true);
            if (attributes.Length == 0) continue;

            ControlAttribute attribute = attributes[0] as ControlAttribute;
            if (attribute == null) continue;

            // Name wins when both are set. A field whose attribute has neither is left untouched,
            // and a failed lookup stores null.
            if (!string.IsNullOrEmpty(attribute.Name))
            {
                UnityEngine.Object control = GetControl(behaviour.gameObject, attribute.Name, field.FieldType);
                field.SetValue(behaviour, control);
            }
            else if (!string.IsNullOrEmpty(attribute.FullPath))
            {
                UnityEngine.Object control = GetControlByFullPath(behaviour.gameObject, attribute.FullPath, field.FieldType);
                field.SetValue(behaviour, control);
            }
        }
    }
    #endregion

    #region 辅助方法
    /// <summary>
    /// 获取控制器
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="name"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static UnityEngine.Object GetControl(GameObject gameObject, string name, Type type)
    {
        GameObject childGameObject = Util.GetChildByName(gameObject, name);
        if (childGameObject == null) return null;

        // Asking for GameObject returns the child itself, since GameObject is not a component.
        if (type == typeof(GameObject)) return childGameObject;
        return childGameObject.GetComponent(type);
    }
    /// <summary>
    /// 通过完整路经获取控制器
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="path"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static UnityEngine.Object GetControlByFullPath(GameObject gameObject, string path, Type type)
    {
        // Unity's Transform lookup takes a slash-separated path relative to this transform, such
        // as Panel/OkButton.
        Transform target = gameObject.transform.FindChild(path);
        if (target == null) return null;

        if (type == typeof(GameObject)) return target.gameObject;
        return target.GetComponent(type);
    }
    #endregion
}

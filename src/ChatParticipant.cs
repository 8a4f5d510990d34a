/*
 * Gives a character a HUD Text chat bubble that follows it on screen, and registers the character
 * with ChatManager if one exists.
 */
using UnityEngine;

/// <summary>
/// This script illustrates how one can create chat bubbles using HUD Text.
/// </summary>

[AddComponentMenu("NGUI/Examples/Chat Participant")]
public class ChatParticipant : MonoBehaviour
{
    public GameObject prefab;
    public Transform lookAt;

    HUDText mText;

    /// <summary>
    /// Null until Start has run.
    /// </summary>
    public HUDText hudText { get { return mText; } }

    void Start ()
    {
        // With no registered HUDRoot there is nowhere to parent the bubble, so the component
        // removes itself.
        if (HUDRoot.go == null)
        {
            Destroy(this);
            return;
        }

        // Add the new bubble
        GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);

        // Register the text
        mText = go.GetComponentInChildren<HUDText>();

        // We are going to constantly "follow" this object, so need to use the UIFollowTarget script
        UIFollowTarget follow = go.AddComponent<UIFollowTarget>();
        follow.target = transform;

        // Register this participant
        if (ChatManager.instance != null) ChatManager.instance.AddParticipant(this);
    }
}

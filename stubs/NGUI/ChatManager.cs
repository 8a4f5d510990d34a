// Stand-in for the HUD Text package's chat example manager: it keeps the characters that take part in the chat.
using System.Collections.Generic;
using UnityEngine;

public class ChatManager : MonoBehaviour
{
    public static ChatManager instance;

    public readonly List<MonoBehaviour> participants = new List<MonoBehaviour>();

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    public void AddParticipant(MonoBehaviour participant) { participants.Add(participant); }
}

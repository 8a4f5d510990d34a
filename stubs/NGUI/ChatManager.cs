// Stand-in for the HUD Text package's chat example manager: the characters that take part in the chat register with it.
using UnityEngine;

public class ChatManager : MonoBehaviour
{
    public static ChatManager instance;

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    public void AddParticipant(MonoBehaviour participant) { }
}

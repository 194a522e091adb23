/*
 * Shows a chat message by storing it and logging it under the body's name, and places a thrown
 * message as a new GameObject named by its text.
 */
using UnityEngine;

namespace TABG
{
    public class TABGChat : MonoBehaviour
    {
        public string shownMessage;

        public void NetworkShowChatMessage(string message)
        {
            shownMessage = message;
            Debug.Log(name + ": " + message);
        }

        public void ThrowNetworkMessage(Vector3 position, Vector2 rotation, string text)
        {
            GameObject thrown = new GameObject(text);
            thrown.transform.position = position;
            // rotation.x becomes pitch and rotation.y becomes yaw, in degrees, with no roll.
            thrown.transform.eulerAngles = new Vector3(rotation.x, rotation.y, 0);
        }
    }
}

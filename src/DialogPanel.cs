using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message to the player.
/// </summary>
public class DialogPanel : MonoSingleton<DialogPanel>
{
    public void showDialog(string message)
    {
        transform.Find("Text").GetComponent<Text>().text = message;
    }
}

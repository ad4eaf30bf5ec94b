/*
 * When the component starts, it finds the confirm button under the battle result UI and attaches a
 * click listener that only writes a log line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainTest : MonoBehaviour {
    Button _button;
    // Use this for initialization
    void Awake() {
    }

    public void Start()
    {
        Debug.Log("             OnStart");
        _button = GameObject.Find("UIRoot/UIBattleResult/confirm").GetComponent<Button>();
        _button.onClick.AddListener(delegate () {
            Debug.Log("               OnClick");
        });
    }
}

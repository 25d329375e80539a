// Plain stand-in for the Rewired input library, written for this project: a Player type and a control mapper screen that opens and closes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Rewired
{
    public class Player
    {
    }
}

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        // Non-Unity: the screen's own close button (set by the start's prefab); a click closes the screen (nothing is saved here).
        public Button CloseButton;

        public event Action ScreenClosedEvent;

        void Awake()
        {
            if (CloseButton != null)
                CloseButton.onClick.AddListener(() => Close(true));
        }

        public void Close(bool save)
        {
            gameObject.SetActive(false);
            ScreenClosedEvent?.Invoke();
        }
    }
}

// Stand-in for ZenbelixCore's EventListener: carries Data and left/right neighbours, and raises OnClicked / OnSelect when NGUI sends OnClick / the grid sends OnSelectItem.
using UnityEngine;

namespace ZenbelixCore
{
    public class EventListener : MonoBehaviour
    {
        public delegate void EventHandler(EventListener self, object data);

        public object Data { get; set; }
        public EventListener left, right;

        public event EventHandler OnClicked;
        public event EventHandler OnSelect;

        void OnClick() { if (OnClicked != null) OnClicked(this, Data); }
        void OnSelectItem() { if (OnSelect != null) OnSelect(this, Data); }
    }
}

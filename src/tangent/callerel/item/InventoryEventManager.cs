/*
 * Routes inventory ADD and CONSUME notifications to listeners registered per item id, keeping one
 * id-to-listener-set map for each event type. Inventory calls Dispatch, which reaches only the
 * listeners registered for that item's id under the same event type. Any other event type maps to
 * no container, and adding, removing and dispatching all ignore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace tangent.callerel.item
{
    public class InventoryEventManager
    {
        public void AddListener(InventoryEventType _eventType, int _idItem, ON_ITEM_EVENT_DELEGATE _listener)
        {
            var listenerContainer = GetListenerContainerByEventType(_eventType);
            AddListenerToList(listenerContainer, _idItem, _listener);
        }

        public void AddListener(InventoryEventType _eventType, ITEM_PREDEFINED_ID _idItem, ON_ITEM_EVENT_DELEGATE _listener)
        {
            var listenerContainer = GetListenerContainerByEventType(_eventType);
            AddListenerToList(listenerContainer, (int)_idItem, _listener);
        }

        public void RemoveListener(InventoryEventType _eventType, int _idItem, ON_ITEM_EVENT_DELEGATE _listener)
        {
            var listenerContainer = GetListenerContainerByEventType(_eventType);
            RemoveListenerFromList(listenerContainer, _idItem, _listener);
        }

        public void RemoveListener(InventoryEventType _eventType, ITEM_PREDEFINED_ID _idItem, ON_ITEM_EVENT_DELEGATE _listener)
        {
            var listenerContainer = GetListenerContainerByEventType(_eventType);
            RemoveListenerFromList(listenerContainer, (int)_idItem, _listener);
        }

        internal void Dispatch(InventoryEventType _eventType, Item _item, long _deltaCount)
        {
            var listenerContainer = GetListenerContainerByEventType(_eventType);
            DispatchEventToListeners(listenerContainer, _item, _deltaCount);
        }

        private Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>> m_addListenerByItemId = new Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>>();
        private Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>> m_consumeListenerByItemId = new Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>>();

        /// <summary>
        /// Returns null for any type other than ADD or CONSUME; the helpers below return early on
        /// null.
        /// </summary>
        private Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>> GetListenerContainerByEventType(InventoryEventType _eventType)
        {
            switch (_eventType)
            {
                case InventoryEventType.ADD:
                    return m_addListenerByItemId;
                case InventoryEventType.CONSUME:
                    return m_consumeListenerByItemId;
            }

            return null;
        }

        /// <summary>
        /// The set keeps one copy of each delegate. Delegates compare equal when they bind the same
        /// method and target, so registering the same handler twice stores it once.
        /// </summary>
        private void AddListenerToList(Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>> _listenerByItemId, int _idItem, ON_ITEM_EVENT_DELEGATE _listener)
        {
            if (_listenerByItemId == null)
            {
                return;
            }

            HashSet<ON_ITEM_EVENT_DELEGATE> listenerList = null;
            if (_listenerByItemId.TryGetValue(_idItem, out listenerList) == true)
            {
                if (listenerList.Contains(_listener) == false)
                {
                    listenerList.Add(_listener);
                }
            }
            else
            {
                listenerList = new HashSet<ON_ITEM_EVENT_DELEGATE>();
                listenerList.Add(_listener);

                _listenerByItemId[_idItem] = listenerList;
            }
        }

        /// <summary>
        /// An unknown id or listener is ignored, and a set emptied by removal stays in the map.
        /// </summary>
        private void RemoveListenerFromList(Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>> _listenerByItemId, int _idItem, ON_ITEM_EVENT_DELEGATE _listener)
        {
            if (_listenerByItemId == null)
            {
                return;
            }

            HashSet<ON_ITEM_EVENT_DELEGATE> listenerList = null;
            if (_listenerByItemId.TryGetValue(_idItem, out listenerList) == true)
            {
                if (listenerList.Contains(_listener) == true)
                {
                    listenerList.Remove(_listener);
                }
            }
        }

        /// <summary>
        /// Listeners get the item and the change amount from Inventory, which is the added or
        /// consumed count.
        /// </summary>
        private void DispatchEventToListeners(Dictionary<int, HashSet<ON_ITEM_EVENT_DELEGATE>> _listenerByItemId, Item _item, long _deltaCount)
        {
            if (_listenerByItemId == null)
            {
                return;
            }

            HashSet<ON_ITEM_EVENT_DELEGATE> listenerList = null;
            if (_listenerByItemId.TryGetValue(_item.ID, out listenerList) == true)
            {
                // add새로운 리스너? or remove할때 문제가 생기더라. 복사해서 그냥 반복해서 처리.
                var listenerArray = listenerList.ToArray();
                // Because the loop runs over the snapshot, a listener removed during dispatch
                // still gets this call, and one added during it does not.
                foreach (var listener in listenerArray)
                {
                    listener(_item, _deltaCount);
                }
            }
        }
    }
}

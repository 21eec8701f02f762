// Stand-in for Unity's PlayerInput component (UnityEngine.InputSystem): enables its default map and routes each action to a UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Only Unity-event notification exists in this stub; Unity's PlayerInput can also send
    /// messages or C# events.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        /// <summary>The event of one action, named `Action` or `Map/Action`, as the prefab's inspector wires it.</summary>
        [Serializable]
        public class ActionEvent : UnityEvent<InputAction.CallbackContext>
        {
            public string actionName;

            public ActionEvent()
            {
            }

            public ActionEvent(string actionName)
            {
                this.actionName = actionName;
            }
        }

        public InputActionAsset actions;
        public string defaultActionMap = "Player";
        public List<ActionEvent> actionEvents = new List<ActionEvent>();

        private readonly List<InputAction> routed = new List<InputAction>();

        /// <summary>The host's wiring: adds a listener to the action's event, making the event if it is new.</summary>
        public ActionEvent AddActionEvent(string actionName, UnityAction<InputAction.CallbackContext> call)
        {
            ActionEvent actionEvent = actionEvents.Find(e => e.actionName == actionName);
            if (actionEvent == null)
            {
                actionEvent = new ActionEvent(actionName);
                actionEvents.Add(actionEvent);
            }
            actionEvent.AddListener(call);
            return actionEvent;
        }

        private void OnEnable()
        {
            if (actions == null) return;
            if (!string.IsNullOrEmpty(defaultActionMap)) actions.FindActionMap(defaultActionMap)?.Enable();
            foreach (InputActionMap map in actions.actionMaps)
            {
                foreach (InputAction action in map.actions)
                {
                    action.started += Route;
                    action.performed += Route;
                    action.canceled += Route;
                    routed.Add(action);
                }
            }
        }

        /// <summary>
        /// This only unhooks the routes and leaves the default map enabled, where Unity's
        /// PlayerInput also disables its actions.
        /// </summary>
        private void OnDisable()
        {
            foreach (InputAction action in routed)
            {
                action.started -= Route;
                action.performed -= Route;
                action.canceled -= Route;
            }
            routed.Clear();
        }

        private void Route(InputAction.CallbackContext context)
        {
            InputAction action = context.action;
            string fullName = action.actionMap.name + "/" + action.name;
            foreach (ActionEvent actionEvent in actionEvents.ToArray())
            {
                if (string.Equals(actionEvent.actionName, action.name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(actionEvent.actionName, fullName, StringComparison.OrdinalIgnoreCase))
                {
                    actionEvent.Invoke(context);
                }
            }
        }
    }
}

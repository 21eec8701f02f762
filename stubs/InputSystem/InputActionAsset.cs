// Stand-in for Unity's InputActionAsset and InputActionMap (UnityEngine.InputSystem): read from .inputactions JSON, maps found by name, enabled and disabled.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> maps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps => maps;

        /// <summary>Reads an asset in the .inputactions JSON shape: maps, their actions and bindings.</summary>
        public static InputActionAsset FromJson(string json)
        {
            InputActionAsset asset = CreateInstance<InputActionAsset>();
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement root = document.RootElement;
                asset.name = Text(root, "name");
                if (root.TryGetProperty("maps", out JsonElement maps))
                {
                    foreach (JsonElement map in maps.EnumerateArray()) asset.maps.Add(ReadMap(map, asset));
                }
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (InputActionMap map in maps)
            {
                // Only names are compared in this stub; Unity also finds a map by its id.
                if (string.Equals(map.name, nameOrId, StringComparison.OrdinalIgnoreCase)) return map;
            }
            if (throwIfNotFound) throw new ArgumentException("No action map '" + nameOrId + "' in asset '" + name + "'", nameof(nameOrId));
            return null;
        }

        private static InputActionMap ReadMap(JsonElement json, InputActionAsset asset)
        {
            InputActionMap map = new InputActionMap(Text(json, "name"), asset);
            if (json.TryGetProperty("actions", out JsonElement actions))
            {
                foreach (JsonElement a in actions.EnumerateArray())
                {
                    string type = Text(a, "type");
                    map.actionList.Add(new InputAction(Text(a, "name"), type == "" ? "Value" : type, Text(a, "expectedControlType"), map));
                }
            }
            if (json.TryGetProperty("bindings", out JsonElement bindings))
            {
                ActionBinding composite = null;
                foreach (JsonElement b in bindings.EnumerateArray())
                {
                    ActionBinding binding = new ActionBinding(Text(b, "name"), Text(b, "path"), Flag(b, "isComposite"));
                    if (Flag(b, "isPartOfComposite"))
                    {
                        if (composite != null) composite.parts.Add(binding);
                        continue;
                    }
                    composite = binding.isComposite ? binding : null;
                    // A binding finds its action by name only here, while Unity also matches the
                    // action's id.
                    InputAction action = map.FindAction(Text(b, "action"));
                    if (action != null) action.bindings.Add(binding);
                }
            }
            return map;
        }

        private static string Text(JsonElement json, string property)
        {
            return json.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : "";
        }

        private static bool Flag(JsonElement json, string property)
        {
            return json.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.True;
        }
    }

    public class InputActionMap
    {
        // Maps that are enabled, in enabling order: the devices send their changes to these.
        internal static readonly List<InputActionMap> enabledMaps = new List<InputActionMap>();

        internal readonly List<InputAction> actionList = new List<InputAction>();

        internal InputActionMap(string name, InputActionAsset asset)
        {
            this.name = name;
            this.asset = asset;
        }

        public string name { get; }
        public InputActionAsset asset { get; }
        public bool enabled { get; private set; }

        public IReadOnlyList<InputAction> actions => actionList;

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            foreach (InputAction action in actionList)
            {
                // As with maps, only the action name is compared here; Unity also accepts an id.
                if (string.Equals(action.name, actionNameOrId, StringComparison.OrdinalIgnoreCase)) return action;
            }
            if (throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'", nameof(actionNameOrId));
            return null;
        }

        /// <summary>Starts listening to the devices; a Value action whose controls are already actuated starts at once.</summary>
        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            enabledMaps.Add(this);
            foreach (InputAction action in actionList.ToArray())
            {
                if (enabled && action.type != "Button") action.Refresh();
            }
        }

        /// <summary>Stops listening; actions in progress are canceled with a zero value.</summary>
        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            enabledMaps.Remove(this);
            foreach (InputAction action in actionList.ToArray()) action.Cancel();
        }
    }
}

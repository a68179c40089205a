/*
 * Turns window key events into per-action input state. Physical keys map to KeyboardAction values,
 * and for each bound action the class tracks whether it is held and whether it went down or up in
 * the current frame. Initialize hooks the window's KeyPressed and KeyReleased events, the handlers
 * update the three state tables, and Update, called once per frame, clears the one-frame edge
 * flags. One lazily created instance is shared through Instance.
 */
using SFML.Graphics;
using SFML.Window;
using System.Collections.Generic;

public class InputManager
{
    public static InputManager Instance
    {
        get
        {
            if (instance == null) instance = new InputManager();
            return instance;
        }
    }

    private static InputManager instance;

    private Dictionary<KeyboardAction, bool> pressedKeys = new Dictionary<KeyboardAction, bool>();
    private Dictionary<KeyboardAction, bool> keysUpThisFrame = new Dictionary<KeyboardAction, bool>();
    private Dictionary<KeyboardAction, bool> keysDownThisFrame = new Dictionary<KeyboardAction, bool>();
    private Dictionary<Keyboard.Key, KeyboardAction> keyBindings = new Dictionary<Keyboard.Key, KeyboardAction>();
    private bool anyKeyUpdate = true;

    private InputManager() { }

    public void Initialize(RenderWindow window)
    {
        window.KeyPressed += OnKeyPressed;
        window.KeyReleased += OnKeyReleased;
    }

    public void Update(float deltaTime)
    {
        // Edge flags are cleared here on an Update with no key event since the previous one, and
        // otherwise by the first key event after it, so a down or up flag is read for one frame.
        if(anyKeyUpdate == false)
        {
            foreach (var key in keysUpThisFrame.Keys)
            {
                keysUpThisFrame[key] = false;
            }
            foreach (var key in keysDownThisFrame.Keys)
            {
                keysDownThisFrame[key] = false;
            }
        }
        anyKeyUpdate = false;
    }

    private void OnKeyReleased(object? sender, KeyEventArgs e)
    {
        if (keyBindings.ContainsKey(e.Code))
        {
            KeyboardAction action = keyBindings[e.Code];
            if (pressedKeys[action] == true)
            {
                // If an action is pressed and released within one frame, both its down and up
                // flags stay set, because only the first event of the frame clears the flags.
                if (anyKeyUpdate == false) Update(0);
                keysUpThisFrame[action] = true;
                pressedKeys[action] = false;
                anyKeyUpdate = true;
            }
        }
    }

    private void OnKeyPressed(object? sender, KeyEventArgs e)
    {
        if (keyBindings.ContainsKey(e.Code))
        {
            KeyboardAction action = keyBindings[e.Code];
            // Key-repeat events arrive while the action is already held, so they are ignored and
            // GetKeyDown turns true once per physical press. When two keys share an action,
            // pressing the second while the first is held is ignored too, and releasing either key
            // marks the action up.
            if (pressedKeys[action] == false)
            {
                if (anyKeyUpdate == false) Update(0);
                keysDownThisFrame[action] = true;
                pressedKeys[action] = true;
                anyKeyUpdate = true;
            }
        }
    }

    /// <summary>
    /// These lookups throw KeyNotFoundException for an action with no bound key, so every action
    /// that is queried must be bound with BindKey first.
    /// </summary>
    public bool GetKeyPressed(KeyboardAction action)
    {
        return pressedKeys[action];
    }

    public bool GetKeyDown(KeyboardAction action)
    {
        return keysDownThisFrame[action];
    }

    public bool GetKeyUp(KeyboardAction action)
    {
        return keysUpThisFrame[action];
    }

    /// <summary>
    /// Binding resets the action's held and edge flags to false. Binding a key that is already in
    /// use moves it to the new action and leaves the old action's state in place.
    /// </summary>
    public void BindKey(Keyboard.Key key, KeyboardAction action)
    {
        keyBindings[key] = action;
        pressedKeys[action] = false;
        keysUpThisFrame[action] = false;
        keysDownThisFrame[action] = false;
    }

    public void UnbindKey(Keyboard.Key key)
    {
        if (keyBindings.ContainsKey(key))
        {
            KeyboardAction action = keyBindings[key];
            keyBindings.Remove(key);
            // The action's state is shared, so it stays while another key is bound to the action.
            if (keyBindings.ContainsValue(action))
                return;
            pressedKeys.Remove(action);
            keysUpThisFrame.Remove(action);
            keysDownThisFrame.Remove(action);
        }
    }
}

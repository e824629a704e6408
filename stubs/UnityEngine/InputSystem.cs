// Stand-in for the Unity engine (Input System package): not the project's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputControl
    {
        public string name { get; }
        public string path { get; }

        // "<Keyboard>/leftShift" gives path "/Keyboard/leftShift" and name "leftShift".
        internal InputControl(string binding)
        {
            path = "/" + binding.Replace("<", "").Replace(">", "").TrimStart('/');
            name = path.Substring(path.LastIndexOf('/') + 1);
        }
    }

    public class InputAction
    {
        internal static readonly List<InputAction> active = new List<InputAction>();
        static readonly string[] parts = { "up", "down", "left", "right" };

        // A plain binding is one path; a 2DVector composite is four, in the order up, down, left, right.
        internal readonly List<string[]> bindings = new List<string[]>();
        Vector2 last;
        bool quiet;

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null)
            {
                AddBinding(binding);
            }
        }

        public void AddBinding(string path)
        {
            bindings.Add(new[] { path });
        }

        /// <summary>
        /// The composite name is ignored: every composite here has the four parts up, down, left
        /// and right, as Unity's 2DVector does, while Unity builds whichever composite is named.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            string[] paths = new string[4];
            bindings.Add(paths);
            return new CompositeSyntax(paths);
        }

        public IReadOnlyList<InputControl> controls
        {
            get
            {
                List<InputControl> list = new List<InputControl>();
                foreach (string[] binding in bindings)
                {
                    foreach (string path in binding)
                    {
                        if (path != null)
                        {
                            list.Add(new InputControl(path));
                        }
                    }
                }
                return list;
            }
        }

        public void Enable()
        {
            if (enabled)
            {
                return;
            }
            enabled = true;
            active.Add(this);
            // A control already held when the action is enabled fires neither performed nor, on its release, canceled.
            last = Read();
            quiet = last != Vector2.zero;
        }

        public void Disable()
        {
            if (!enabled)
            {
                return;
            }
            enabled = false;
            active.Remove(this);
            Fire(Vector2.zero);
        }

        // Float reads a button (1 held) or the scroll; bool is true while the value is not zero.
        public T ReadValue<T>() where T : struct
        {
            Vector2 value = Read();
            if (typeof(T) == typeof(Vector2))
            {
                return (T)(object)value;
            }
            if (typeof(T) == typeof(bool))
            {
                return (T)(object)(value != Vector2.zero);
            }
            return (T)(object)(value.x + value.y);
        }

        public bool IsPressed()
        {
            return Read().sqrMagnitude >= 0.25f;
        }

        internal void Tick()
        {
            Fire(Read());
        }

        /// <summary>
        /// The action's type plays no part: any change to a non-zero value fires performed, as for
        /// a Unity Value action, whereas a Unity Button action fires performed once, when the press
        /// point is crossed.
        /// </summary>
        void Fire(Vector2 value)
        {
            if (value == last)
            {
                return;
            }
            last = value;
            if (value != Vector2.zero)
            {
                quiet = false;
                performed?.Invoke(new CallbackContext(this));
            }
            else if (quiet)
            {
                quiet = false;
            }
            else
            {
                canceled?.Invoke(new CallbackContext(this));
            }
        }

        // The strongest binding wins. Buttons read (1, 0) while held, the scroll (0, scroll).
        Vector2 Read()
        {
            Vector2 best = Vector2.zero;
            if (!enabled)
            {
                return best;
            }
            foreach (string[] binding in bindings)
            {
                Vector2 value = binding.Length == 4
                    ? new Vector2(Held(binding[3]) - Held(binding[2]), Held(binding[0]) - Held(binding[1])).normalized
                    : Source(binding[0]);
                if (value.sqrMagnitude > best.sqrMagnitude)
                {
                    best = value;
                }
            }
            return best;
        }

        static float Held(string path)
        {
            return path != null && Host.held.Contains(Host.Canon(path)) ? 1 : 0;
        }

        static Vector2 Source(string path)
        {
            string canon = Host.Canon(path);
            if (canon == "/mouse/delta")
            {
                return Host.mouseDelta;
            }
            if (canon.StartsWith("/mouse/scroll"))
            {
                return new Vector2(0, Host.scroll);
            }
            return new Vector2(Held(path), 0);
        }

        public struct CallbackContext
        {
            readonly InputAction action;

            internal CallbackContext(InputAction action)
            {
                this.action = action;
            }
        }

        public struct CompositeSyntax
        {
            readonly string[] paths;

            internal CompositeSyntax(string[] paths)
            {
                this.paths = paths;
            }

            public CompositeSyntax With(string part, string path)
            {
                // A second With for the same part replaces the first path here; Unity keeps both
                // as bindings of that part.
                paths[Array.IndexOf(parts, part.ToLowerInvariant())] = path;
                return this;
            }
        }
    }

    public static class InputActionRebindingExtensions
    {
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action)
        {
            return new RebindingOperation(action);
        }

        public sealed class RebindingOperation : IDisposable
        {
            internal static readonly List<RebindingOperation> running = new List<RebindingOperation>();
            readonly InputAction action;
            readonly List<string> excluded = new List<string>();
            string cancelPath;
            Action<RebindingOperation> onComplete, onCancel;

            public bool canceled { get; private set; }
            public InputControl selectedControl { get; private set; }

            internal RebindingOperation(InputAction action)
            {
                this.action = action;
            }

            public RebindingOperation WithControlsExcluding(string path)
            {
                excluded.Add(Host.Canon(path));
                return this;
            }

            public RebindingOperation WithCancelingThrough(string path)
            {
                cancelPath = Host.Canon(path);
                return this;
            }

            // The stand-in takes the first match at once.
            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                onComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                onCancel = callback;
                return this;
            }

            public RebindingOperation Start()
            {
                // Starts whether or not the action is enabled; Unity refuses to rebind an enabled
                // action and throws.
                running.Add(this);
                return this;
            }

            public void Dispose()
            {
                running.Remove(this);
            }

            // Offers one pressed control; true once the operation has ended. The cancelling control calls OnCancel alone.
            internal bool Take(string path)
            {
                string canon = Host.Canon(path);
                canceled = canon == cancelPath;
                if (!canceled && excluded.Contains(canon))
                {
                    return false;
                }
                running.Remove(this);
                if (canceled)
                {
                    onCancel?.Invoke(this);
                    return true;
                }
                selectedControl = new InputControl(path);
                // The chosen path replaces the first binding's own path; Unity keeps the path and
                // applies the choice as an override path.
                action.bindings[0][0] = path;
                onComplete?.Invoke(this);
                return true;
            }
        }
    }

    internal static class InputSystem
    {
        // Called by the host at the start of each frame, before Host.pressed is cleared.
        internal static void Update()
        {
            foreach (InputActionRebindingExtensions.RebindingOperation operation in InputActionRebindingExtensions.RebindingOperation.running.ToArray())
            {
                foreach (string path in Host.pressed)
                {
                    if (operation.Take(path))
                    {
                        break;
                    }
                }
            }
            foreach (InputAction action in InputAction.active.ToArray())
            {
                if (action.enabled)
                {
                    action.Tick();
                }
            }
        }
    }
}

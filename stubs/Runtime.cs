// Stand-in for Unity's Time, Input and script attributes, with Standard Assets' cross-platform input
// and the Detonator explosion components, which draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each frame lasts 0.02 s; fixed and frame time are the same.
    /// </summary>
    public static class Time
    {
        public static float time
        {
            get { return Engine.Frame * Engine.FrameSeconds; }
        }

        public static float deltaTime
        {
            get { return Engine.FrameSeconds; }
        }

        public static float fixedTime
        {
            get { return time; }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.FrameSeconds; }
        }
    }

    /// <summary>
    /// The host sets the axes and buttons held, as a keyboard would.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out var value) ? value : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return buttons.Contains(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetButton(string buttonName, bool held)
        {
            if (held)
            {
                buttons.Add(buttonName);
            }
            else
            {
                buttons.Remove(buttonName);
            }
        }

        public static void Clear()
        {
            axes.Clear();
            buttons.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is dropped, so AddComponent adds nothing for it in this stub, while
        /// Unity adds the required component first.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// In its standalone mode it reads UnityEngine.Input.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            return UnityEngine.Input.GetAxis(name);
        }

        public static bool GetButton(string name)
        {
            return UnityEngine.Input.GetButton(name);
        }
    }
}

public abstract class DetonatorComponent : UnityEngine.MonoBehaviour
{
}

public class DetonatorFireball : DetonatorComponent
{
}

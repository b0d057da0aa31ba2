// Stand-in for the Unity engine (UI part of the host API), written for Play2StayRunner: clicks, typing, and the screen.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Clicks the Button of the active object at path (a name or "a/b/c", as GameObject.Find takes it):
        /// its onClick listeners run, as in the middle of a frame, if the button is enabled and interactable.
        /// False if there was nothing to click.</summary>
        public static bool Click(string path)
        {
            GameObject go = GameObject.Find(path);
            Button button = go == null ? null : go.GetComponent<Button>();
            if (button == null || !button.enabled || !button.interactable)
                return false;
            bool was = inFrame;
            inFrame = true;
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                inFrame = was;
            }
            return true;
        }

        /// <summary>(Named TypeText: a member named Type would hide System.Type in EngineHost.) Sets the text of the InputField of the active object at path; false if there is none.</summary>
        public static bool TypeText(string path, string text)
        {
            GameObject go = GameObject.Find(path);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null || !field.enabled)
                return false;
            field.text = text;
            return true;
        }

        /// <summary>The screen: "path: text" for every enabled Text on an active object (path as PathOf gives it), in hierarchy order
        /// (root objects in creation order, then their children depth first in sibling order).</summary>
        public static List<string> ScreenTexts()
        {
            var lines = new List<string>();
            foreach (GameObject go in objects)
                if (go.tf.parentTf == null && go.activeInHierarchy)
                    AddTexts(go.tf, go.objName, lines);
            return lines;
        }

        private static void AddTexts(Transform t, string path, List<string> lines)
        {
            foreach (Component c in t.go.components)
                if (c is Text text && text.enabled && !text.destroyed)
                    lines.Add(path + ": " + text.text);
            foreach (Transform child in t.children)
                if (child.go.active)
                    AddTexts(child, path + "/" + PathName(child), lines);
        }

        /// <summary>The path of t from its root, as Click and TypeText take it.</summary>
        public static string PathOf(Transform t)
        {
            return t.parentTf == null ? t.go.objName : PathOf(t.parentTf) + "/" + PathName(t);
        }

        // The name of t in a path: a sibling after the first of the same name gets its index, "Item[1]".
        internal static string PathName(Transform t)
        {
            int i = t.parentTf == null ? 0 : t.parentTf.children.FindAll(c => c.go.objName == t.go.objName).IndexOf(t);
            return i > 0 ? t.go.objName + "[" + i + "]" : t.go.objName;
        }
    }
}

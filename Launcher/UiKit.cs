// Small builders the scene builders share: objects, a UI root with its event camera, labels,
// sprites, buttons and popups. Art is a blank placeholder (a sprite name, no picture).
using UnityEngine;

namespace Launcher
{
    public static class UiKit
    {
        public static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
                go.layer = parent.gameObject.layer;
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Make(name, parent).AddComponent<T>();
        }

        /// An NGUI root with the camera that delivers its clicks.
        public static UIRoot Root(string name = "UI Root")
        {
            var root = Add<UIRoot>(name);
            root.gameObject.layer = LayerMask.NameToLayer("UI") >= 0 ? LayerMask.NameToLayer("UI") : 0;
            var camera = Make("Camera", root.transform);
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<UICamera>();
            return root;
        }

        public static UILabel Label(Transform parent, string name, string text = "")
        {
            var label = Add<UILabel>(name, parent);
            label.text = text;
            return label;
        }

        public static UISprite Sprite(Transform parent, string name, string spriteName = "")
        {
            var sprite = Add<UISprite>(name, parent);
            sprite.spriteName = spriteName;
            return sprite;
        }

        /// A clickable object: NGUI sends OnClick to its components; `target`/`function` add a
        /// UIButtonMessage as the scene wires it.
        public static GameObject Button(Transform parent, string name, GameObject target = null, string function = null)
        {
            var go = Make(name, parent);
            go.AddComponent<BoxCollider>();
            if (target != null)
            {
                var message = go.AddComponent<UIButtonMessage>();
                message.target = target;
                message.functionName = function;
            }
            return go;
        }

        /// A scale tween from `from` to full size, played by UIPlayTween on the object itself (a popup,
        /// or a small tweened part of a page: a star, a count-up).
        public static UIPlayTween Tween(Transform parent, string name, Vector3 from)
        {
            var go = Make(name, parent);
            var scale = go.AddComponent<TweenScale>();
            scale.from = from;
            scale.to = Vector3.one;
            scale.duration = 0.2f;
            scale.enabled = false;
            var play = go.AddComponent<UIPlayTween>();
            play.tweenTarget = go;
            return play;
        }

        /// A popup as PageController opens it: PageTween playing a scale tween on the popup itself.
        public static GameObject Popup(Transform parent, string name, bool activeAtStart = false)
        {
            var play = Tween(parent, name, Vector3.zero);
            var go = play.gameObject;
            play.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            play.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
            go.AddComponent<PageTween>().playTween = play;
            go.transform.localScale = Vector3.zero;
            go.SetActive(activeAtStart);
            return go;
        }
    }
}

// Level3: the loading screen between scenes; Loading adds LoadingUtil.toLoadScene and then removes
// itself, its UI root and camera.
using UnityEngine;

namespace Launcher
{
    public static class Level3Scene
    {
        public static void Build()
        {
            var loading = UiKit.Root("Loading").gameObject;
            loading.AddComponent<NguiRootContext>();
            var logic = loading.AddComponent<global::Loading>();
            logic.View = loading.GetComponent<NguiRootContext>();
            logic.loadingCamera = loading.GetComponentInChildren<Camera>().gameObject.AddComponent<LoadingCamera>();
            UiKit.Sprite(loading.transform, "LoadingBar", "LoadingBar");
        }
    }
}

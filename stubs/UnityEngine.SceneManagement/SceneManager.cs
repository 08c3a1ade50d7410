// Stand-in for UnityEngine.SceneManagement: scenes are made by the builders the host registers
// (in place of built scene assets); loads take effect at the end of the frame, in request order.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly Engine.SceneRef reference;

        internal Scene(Engine.SceneRef reference) { this.reference = reference; }

        public string name { get { return reference?.name; } }
    }

    internal class AsyncOperationQueueEntry
    {
        public string sceneName;
        public bool additive;
        public AsyncOperation operation;
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.scenes.Count; } }

        public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }

        public static void LoadScene(string sceneName)
        {
            // A load that must happen is not held up by the held ones before it: they are dropped.
            Engine.loadQueue.RemoveAll(pending => !pending.operation.allowSceneActivation);
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.loadQueue.Add(new AsyncOperationQueueEntry { sceneName = sceneName, additive = mode == LoadSceneMode.Additive, operation = op });
            return op;
        }

        public static bool UnloadScene(string sceneName)
        {
            var scene = Engine.scenes.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) return false;
            Engine.UnloadNow(scene);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            UnloadScene(sceneName);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;

        public bool isDone { get; private set; }

        internal void Complete() { isDone = true; }
    }
}

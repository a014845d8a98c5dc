// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): a load takes effect at the end
// of the frame and builds the scene with the builder that the host registered for that index.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        internal int scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        // Progress rises over a few frames and stops at 0.9; the frame after, the scene is
        // loaded at the end of the frame.
        internal static void Tick()
        {
            foreach (var op in loading.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    op.progress = Mathf.Clamp(op.progress + 0.15f, 0, 0.9f);
                    continue;
                }
                loading.Remove(op);
                op.isDone = true;
                Engine.RequestScene(op.scene);
            }
        }

        internal static AsyncOperation Start(int scene)
        {
            var op = new AsyncOperation { scene = scene };
            loading.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => AsyncOperation.Start(sceneBuildIndex);
    }
}

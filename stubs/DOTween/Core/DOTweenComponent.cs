// Stand-in for DOTween's hidden updater object: advances every live tween by the frame's real time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                // First tween, or the old updater went with EngineLoop.Reset(): its tweens went too.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        // The game's DOTween settings make tweens time-scale independent: the pause menu turns in while
        // GameMaster holds timeScale at 0.00001.
        void Update()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
                t.Step(dt);
            tweens.RemoveAll(t => t.done);
        }
    }
}

/*
 * Builds the visualizer at the scene root with a single dancer that has its own Animator, then
 * sets the sampler to four notes and a default clip loaded from Resources.
 */
using UnityEngine;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The dance visualizer with its dancer, and the keyboard sampler.</summary>
        static partial void BuildMedia()
        {
            var dance = Single<Dance>(Node("Visualizer", null).transform);
            var dancer = Node("Dancer", dance.transform).AddComponent<Dancer>();
            dancer.anim = dancer.gameObject.AddComponent<Animator>();
            dance.dancer = new[] { dancer };
            dance.gc = Single<GlobalControls>();

            var sampler = Single<Sampler>();
            sampler.numberOfNotes = 4;
            sampler.sample = Resources.Load<AudioClip>("DefaultPack/Synth 1_n");
        }
    }
}

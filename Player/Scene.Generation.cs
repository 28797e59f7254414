/*
 * Builds the beat machine's generation-type choice and its generate, modify and train buttons. It
 * then builds the message component's upgrade offer and train question. Each button is wired to a
 * handler named on the beat machine or the message, and the message background and both pop-ups
 * start hidden. The train button's object is stored on the beat machine because the store build
 * reads that field and hides it, so this must run before the store build.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>Pattern generation: the type choice, the generate, modify and train buttons, the train question and the upgrade message.</summary>
        static partial void BuildGeneration()
        {
            var bm = Single<BeatMachine>();
            var msg = Single<Message>();
            Transform t = bm.transform;
            // The option order sets the indices: 0 is "All" and 2 is "Melodic Only".
            Wire(Dropdown("Generation Type", t, "All", "No Synth/Tone", "Melodic Only"), bm, "GenType");
            Wire(Control<Button>("Generate", t), bm, "GenerateButton");
            Wire(Control<Button>("Modify", t), bm, "Modify");
            var train = Control<Button>("Train", t);
            Wire(train, bm, "CheckTrain");
            bm.trainButton = train.gameObject;

            msg.background = Control<Image>("Message Background", msg.transform);
            msg.background.enabled = false;
            msg.genUpgrade = Node("Generation Upgrade", msg.transform);
            Wire(Control<Button>("Get Upgrade", msg.genUpgrade.transform), msg, "GenUpgradeGetUpgrade");
            Wire(Control<Button>("Close", msg.genUpgrade.transform), msg, "GenUpgradeClose");
            msg.genUpgrade.SetActive(false);
            msg.trainingBarrier = Node("Training Barrier", msg.transform);
            msg.trainText = Control<Text>("Train Text", msg.trainingBarrier.transform);
            Wire(Control<Button>("Yes", msg.trainingBarrier.transform), msg, "TrainBarrierAction");
            Wire(Control<Button>("No", msg.trainingBarrier.transform), msg, "TrainBarrierClose");
            msg.trainingBarrier.SetActive(false);
        }
    }
}

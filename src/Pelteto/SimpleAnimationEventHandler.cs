/*
 * Forwards each call of guiSimpleAnimationEvent to the delegate assigned to animationEvent. While
 * none is assigned the call does nothing, so other code can hook an event raised by name on this
 * object.
 */
namespace Pelteto {
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Pelteto;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.Purchasing;
    using UnityEngine.SceneManagement;

    public class SimpleAnimationEventHandler : MonoBehaviour {
        public AnimationEventFunc animationEvent;

        public void guiSimpleAnimationEvent() {
            if (this.animationEvent != null) {
                this.animationEvent();
            }
        }

        public delegate void AnimationEventFunc();
    }
}

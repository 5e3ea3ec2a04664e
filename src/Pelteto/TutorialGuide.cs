/*
 * Shows a step's guide pictures one per press. setStep splits the step's comma-separated texture
 * names, resets to the first name, shows or hides the object, and shows that picture. Each click
 * then loads the next name from Resources, and the click on the last picture raises
 * eventGuidePressed.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Full-screen guide pictures of a step (guide_textures, names split by ','), shown one at a time.
    /// </summary>
    public class TutorialGuide : MonoBehaviour
    {
        [SerializeField] UITexture texture;

        public event Action eventGuidePressed;

        string[] _textures;
        int _index;

        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            _textures = null;
            _index = 0;
            if (null != step && !string.IsNullOrEmpty(step.commonData.guideTextures))
            {
                _textures = step.commonData.guideTextures.Split(',');
            }
            // With no picture names, the object is hidden and showCurrent loads nothing.
            gameObject.SetActive(null != _textures);
            showCurrent();
        }

        void showCurrent()
        {
            if (null != _textures && null != texture)
            {
                // Each name is trimmed, so "a, b" loads "a" and then "b"; a name that Resources
                // cannot find leaves the texture empty.
                texture.mainTexture = Resources.Load<Texture>(_textures[_index].Trim());
            }
        }

        void OnClick()
        {
            if (null == _textures)
            {
                return;
            }

            // Every picture is shown before the press reaches the controller.
            if (_index + 1 < _textures.Length)
            {
                ++_index;
                showCurrent();
                return;
            }

            if (null != eventGuidePressed)
            {
                eventGuidePressed();
            }
        }
    }
}

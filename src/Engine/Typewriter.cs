using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Engine
{
    /// <summary>
    /// Types out the Text beside it, a character each interval.
    /// </summary>
    public class Typewriter : MonoBehaviour
    {
        public float interval = 0.05f;
        private Text text;
        private string fullText;
        private string typed;
        private Coroutine typing;

        void Start()
        {
            if (typing == null)
            {
                StartType();
            }
        }

        // Types the text that the Text holds now.
        public void StartType()
        {
            Stop();
            text = GetComponent<Text>();
            fullText = text.text;
            typing = StartCoroutine(Type());
        }

        // Ends the typing; text still being typed is shown whole, text set since is left alone.
        public void Stop()
        {
            if (typing == null)
            {
                return;
            }
            StopCoroutine(typing);
            typing = null;
            if (text.text == typed)
            {
                text.text = fullText;
            }
        }

        private IEnumerator Type()
        {
            for (int i = 0; i <= fullText.Length; i++)
            {
                typed = fullText.Substring(0, i);
                text.text = typed;
                yield return new WaitForSeconds(interval);
            }
            typing = null;
        }
    }
}

// Stands in for DOTween (DG.Tweening) as the game uses it: Text.DOText types a text out over a time, and
// DORewind stops the text tween of a component. The tween is a TextTween component on the text's object, run by
// the frame loop (Update, scaled time).
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tweener
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            var tween = target.GetComponent<TextTween>();
            if (tween == null)
                tween = target.gameObject.AddComponent<TextTween>();
            tween.Begin(target, endValue, duration, richTextEnabled);
            return new Tweener();
        }

        /// <summary>Puts the running text tween back at its start and stops it; returns how many tweens were rewound.</summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            var tween = target.GetComponent<TextTween>();
            return tween != null && tween.Rewind() ? 1 : 0;
        }
    }

    public class TextTween : MonoBehaviour
    {
        Text target;
        string startValue, endValue;
        float duration, elapsed;
        bool richText, running;

        internal void Begin(Text text, string end, float time, bool richTextEnabled)
        {
            target = text;
            startValue = text.text ?? "";
            endValue = end ?? "";
            duration = time;
            elapsed = 0;
            richText = richTextEnabled;
            running = true;
        }

        internal bool Rewind()
        {
            if (!running)
                return false;
            running = false;
            target.text = startValue;
            return true;
        }

        void Update()
        {
            if (!running)
                return;
            elapsed += Time.deltaTime;
            float part = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            target.text = Typed(part);
            if (part >= 1)
                running = false;
        }

        /// <summary>The first part of endValue's letters (rich text tags all kept, not counted) over the rest of startValue.</summary>
        string Typed(float part)
        {
            int letters = 0;
            for (int i = 0; i < endValue.Length; i++)
                if (!SkipTag(ref i))
                    letters++;
            int shown = Mathf.RoundToInt(letters * part), count = 0;
            var typed = new StringBuilder();
            for (int i = 0; i < endValue.Length; i++)
            {
                int from = i;
                if (SkipTag(ref i))
                    typed.Append(endValue, from, i - from + 1);
                else if (count < shown)
                {
                    typed.Append(endValue[i]);
                    count++;
                }
            }
            if (shown < startValue.Length)
                typed.Append(startValue, shown, startValue.Length - shown);
            return typed.ToString();
        }

        /// <summary>With rich text, moves at from a tag's '&lt;' to its '&gt;' and answers true.</summary>
        bool SkipTag(ref int at)
        {
            if (!richText || endValue[at] != '<')
                return false;
            int close = endValue.IndexOf('>', at);
            if (close < 0)
                return false;
            at = close;
            return true;
        }
    }
}

// Stand-in for DoozyUI, an asset-store UI animation package: an element is shown or hidden, at
// once or with a half-second animation whose start and end it reports through its events, and
// UIManager shows or hides every element of the scene with a given name and category.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    /// <summary>
    /// A hidden element's GameObject is inactive (after its hide animation). Instant actions raise
    /// no event. Showing an element that is shown and not hiding, or hiding one that is hidden,
    /// does nothing; a show while a hide runs shows it again. A new show or hide replaces one
    /// still running, whose end is then never raised.
    /// </summary>
    public class UIElement : MonoBehaviour
    {
        private const float AnimationTime = .5f;

        public string elementName;
        public string elementCategory;
        public UnityEvent ShowStarted = new UnityEvent();
        public UnityEvent ShowFinished = new UnityEvent();
        public UnityEvent HideStarted = new UnityEvent();
        public UnityEvent HideFinished = new UnityEvent();

        private UnityEvent running;
        private float timeLeft;

        public void Show(bool instantAction = false)
        {
            if (gameObject.activeSelf && running != HideFinished)
            {
                return;
            }
            gameObject.SetActive(true);
            Animate(instantAction, ShowStarted, ShowFinished);
        }

        public void Hide(bool instantAction = false)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            Animate(instantAction, HideStarted, HideFinished);
            if (instantAction)
            {
                gameObject.SetActive(false);
            }
        }

        private void Animate(bool instantAction, UnityEvent started, UnityEvent finished)
        {
            running = instantAction ? null : finished;
            timeLeft = AnimationTime;
            if (!instantAction)
            {
                started.Invoke();
            }
        }

        private void Update()
        {
            if (running == null)
            {
                return;
            }
            timeLeft -= Time.deltaTime;
            if (timeLeft > 0)
            {
                return;
            }
            var finished = running;
            running = null;
            if (finished == HideFinished)
            {
                gameObject.SetActive(false);
            }
            finished.Invoke();
        }
    }

    public static class UIManager
    {
        public static void ShowUiElement(string elementName, string elementCategory)
        {
            foreach (var element in Find(elementName, elementCategory))
            {
                element.Show();
            }
        }

        public static void HideUiElement(string elementName, string elementCategory)
        {
            foreach (var element in Find(elementName, elementCategory))
            {
                element.Hide();
            }
        }

        private static UIElement[] Find(string elementName, string elementCategory)
        {
            return EngineLoop.Objects.Select(o => o.GetComponent<UIElement>())
                .Where(e => e != null && e.elementName == elementName && e.elementCategory == elementCategory).ToArray();
        }
    }
}

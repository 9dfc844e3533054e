/*
 * Plays scene open and close transitions through an Animator on an object that persists across
 * scene loads. Awake marks the object to survive loads and caches the Animator. OpenScene and
 * CloseScene only set the "Open" and "Close" triggers. GoToScene loads the preloader scene through
 * GameManager.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using RaceCentral.Azure;

namespace RaceCentral.UI
{
    public class TransitionManager : MonoBehaviour
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static TransitionManager _instance;

        /// <summary>
        /// Stores the animator.
        /// </summary>
        private Animator animator;
        private CloseSceneBehaviour closeBehavior;

        /// <summary>
        /// Resolved lazily with FindObjectOfType and cached. Because the object survives scene
        /// loads, the cached reference stays valid in later scenes.
        /// </summary>
        public static TransitionManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<TransitionManager>();
                return _instance;
            }
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            // Must precede any OpenScene or CloseScene call, which use the cached animator.
            DontDestroyOnLoad(gameObject);
            animator = GetComponent<Animator>();
        }

        void Start()
        {

        }

        public void GoToScene()
        {
            GameManager.LoadScene("preloader", false);
        }

        public void CloseScene()
        {
            animator.SetTrigger("Close");
        }

        public void OpenScene()
        {
            animator.SetTrigger("Open");
        }
    }
}

// Stand-in for Stan's Assets' common singleton (SA.Common.Pattern.Singleton<T>), written from this project's callers:
// the plugin managers are scene objects found by type, or made on first use.
using System;
using System.Collections;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>True while the manager exists in the scene (the plugin was started).</summary>
        internal static bool HasInstance { get { return _instance != null; } }

        /// <summary>Answers come back on a later frame, as the native plugins answer from their own thread.</summary>
        internal void Later(Action answer)
        {
            StartCoroutine(AnswerNextFrame(answer));
        }

        private static IEnumerator AnswerNextFrame(Action answer)
        {
            yield return null;
            answer();
        }

        /// <summary>A setting of the stand-in (environment variable), read at the moment of use.</summary>
        internal static string Setting(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }
    }
}

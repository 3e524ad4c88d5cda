using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// Base of the components that drive a scene's models. Its entities are the objects under its own; its tasks
    /// are named timed steps, run as its coroutines.
    /// </summary>
    public abstract class SceneComponent : MonoBehaviour
    {
        private readonly Dictionary<string, Coroutine> tasks = new();

        public virtual void StartComponent() { }

        public virtual void EndComponent() { }

        private void Start() => StartComponent();

        private void OnDestroy() => EndComponent();

        public T GetEntity<T>(string entityName) where T : Component => this.FindDeep(entityName)?.GetComponent<T>();

        public void DisplayEntity(bool show, params string[] entityNames)
        {
            foreach (var entityName in entityNames) this.FindDeep(entityName)?.gameObject.SetActive(show);
        }

        /// <summary>Runs onComplete after delaySeconds, count times; onStart at the start, onUpdate on each frame of the wait.</summary>
        public void AddTask(string taskName, float delaySeconds, int count, Action onStart, Action onUpdate, Action onComplete)
            => tasks[taskName] = StartCoroutine(RunTask(taskName, delaySeconds, count, onStart, onUpdate, onComplete));

        /// <summary>Drops the pending task of that name.</summary>
        public void DeleteTask(string taskName)
        {
            if (tasks.Remove(taskName, out var task)) StopCoroutine(task);
        }

        private IEnumerator RunTask(string taskName, float delaySeconds, int count, Action onStart, Action onUpdate, Action onComplete)
        {
            onStart?.Invoke();
            for (var run = 0; run < count; run++)
            {
                for (var end = Time.time + delaySeconds; Time.time < end;)
                {
                    onUpdate?.Invoke();
                    yield return null;
                }
                onComplete();
            }
            tasks.Remove(taskName);
        }
    }
}

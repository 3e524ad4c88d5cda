using System;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// Base of the views. A view binds its elements on its first show; every show makes it active and calls Init;
    /// hiding it calls OnViewHide, then hides it.
    /// </summary>
    public abstract class BaseWindow : MonoBehaviour
    {
        private bool bound;

        public virtual void Init() { }

        public virtual void OnViewHide() { }

        protected virtual void InitView() { }

        protected virtual void InitListener() { }

        public void ShowThisView()
        {
            if (!bound)
            {
                bound = true;
                InitView();
                InitListener();
            }
            gameObject.SetActive(true);
            Init();
        }

        public void HideThisView()
        {
            OnViewHide();
            gameObject.SetActive(false);
        }

        /// <summary>Shows the view of that type among the views beside this one.</summary>
        public void ShowView(Type viewType)
        {
            foreach (Transform view in transform.parent)
                if (view.GetComponent<BaseWindow>() is { } window && window.GetType() == viewType) window.ShowThisView();
        }

        /// <summary>Binds the element of exactly that name under this view, as the object or one of its components.</summary>
        protected void BindUi<T>(ref T element, string elementName) where T : class
        {
            var found = this.FindDeep(elementName);
            element = found?.gameObject as T ?? found?.GetComponent<T>();
        }

        protected void DisPlayObj(bool show, Component element) => element.gameObject.SetActive(show);

        protected void DisPlayObj(bool show, GameObject element) => element.SetActive(show);
    }

    public static class Hierarchy
    {
        /// <summary>The object of exactly that name at any depth under root, hidden ones included.</summary>
        public static Transform FindDeep(this Component root, string name)
            => Array.Find(root.GetComponentsInChildren<Transform>(true), node => node.name == name);
    }
}

/*
 * Base for setting rows that ties a row's visibility to the other settings named as its parents.
 * ParentCtrl waits until Settings.Initialized, sets the initial visibility and subscribes
 * ActivityCtrl to each parent's changed and visibility events. RemoveParentCtrl unsubscribes the
 * same way, and ClearAndRemove also drops the row from settings.instances and destroys it. Each
 * row reports its own visibility toggles, so hiding a parent can cascade to the rows that depend
 * on it.
 */
using PELVIREX;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PELVIREX
{
    public class InstanceSet : MonoBehaviour
    {
        #region Variables
        protected SettingObj settingObj;
        protected Settings settings;

        #endregion Variables

        #region Methods
        public void ParentCtrl(SettingObj settingObj)
        {
            this.settingObj = settingObj;
            if (settingObj.parents != null)
            {
                // The lambda returns true without acting while Settings is not initialized, and
                // does its work only once it is.
                CommonManager.Coroutine(() =>
                {
                    if (!Settings.Initialized)
                        return true;

                    gameObject.SetActive(IsActive(settingObj));
                    foreach (var p in settingObj.parents)
                    {
                        // Both events call ActivityCtrl, so a parent's value change and a parent's
                        // show or hide each re-evaluate this row.
                        Settings.AddChangedEventListener(new UnityAction(ActivityCtrl), p.parentName);
                        Settings.AddVisibilityChangeEventListener(new UnityAction<bool>(ActivityCtrl), p.parentName);
                    }

                    return false;
                }, null);
            }
        }

        public void ClearAndRemove()
        {
            // Listeners are detached first, then the row leaves the instance map by its setting
            // name, and only then is the object destroyed.
            RemoveParentCtrl();
            settings.instances.Remove(settingObj.name);
            Destroy(gameObject);
        }

        public void RemoveParentCtrl()
        {
            if (settingObj.parents != null)
            {
                CommonManager.Coroutine(() =>
                {
                    if (!Settings.Initialized)
                        return true;

                    foreach (var p in settingObj.parents)
                    {
                        // New delegates over the same method and instance compare equal to the
                        // ones added earlier, so they can match those subscriptions.
                        Settings.RemoveChangedEventListener(new UnityAction(ActivityCtrl), p.parentName);
                        Settings.RemoveVisibilityChangeEventListener(new UnityAction<bool>(ActivityCtrl), p.parentName);
                    }

                    return false;
                }, null);
            }
        }

        /// <summary>
        /// Overload shaped for the visibility event; the bool is ignored because IsActive
        /// recomputes the state from all parents.
        /// </summary>
        private void ActivityCtrl(bool _)
        {
            bool active = IsActive(settingObj);
            if (gameObject.activeSelf != active)
            {
                gameObject.SetActive(active);
                // Raised only on an actual toggle, so rows listening on this name hear only real
                // changes.
                settings.VisibilityChanged(settingObj.name, active);

                // Forces the parent layout to rebuild at once so sibling rows reposition after the
                // show or hide.
                LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent.GetComponent<RectTransform>());
            }
        }

        private void ActivityCtrl()
        {
            bool active = IsActive(settingObj);
            if (gameObject.activeSelf != active)
            {
                gameObject.SetActive(active);
                settings.VisibilityChanged(settingObj.name, active);

                LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent.GetComponent<RectTransform>());
            }
        }

        /// <summary>
        /// Recursive: a row with parents is visible when any parent with a non-empty name holds an
        /// expected value and is itself visible, and a row with no parents is always visible.
        /// Example: parent A meets its expected values but its own parent is hidden, while B meets
        /// them and has no parents; A gives false, B gives true, so the result is true. If every
        /// parentName is empty, the result is false.
        /// </summary>
        private bool IsActive(SettingObj so)
        {
            if (so.parents != null && so.parents.Count > 0)
            {
                var active = false;
                foreach (var p in so.parents)
                {
                    if (string.IsNullOrEmpty(p.parentName))
                    {
                        continue;
                    }
                    SettingObj parentObj = Settings.GetSettingObj(p.parentName);
                    active = active || (parentObj.CheckExpected(p.parentExpectedValues) && IsActive(parentObj));
                    if(active)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion Methods
    }
}

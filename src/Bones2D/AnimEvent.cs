/*
 * Turns a Unity AnimationEvent into an EventData and raises onDragonBoneEvent with it, doing
 * nothing when no handler is subscribed. The event's stringParameter is split on '$' into event
 * name, string parameter and sound, while the int and float parameters are copied across
 * unchanged.
 */
using System;
using UnityEngine;

namespace Bones2D
{
    [System.Serializable]
    public class EventData
    {
        public string eventName;
        public string stringParam;
        public int intParam;
        public float floatParam;
        public string sound;
    }

    [DisallowMultipleComponent()]
    public class AnimEvent : MonoBehaviour
    {
        public void OnAnimEvent(AnimationEvent evt)
        {
            if (onDragonBoneEvent != null)
            {
                EventData evtData = new EventData();
                if (!string.IsNullOrEmpty(evt.stringParameter) && evt.stringParameter.Length > 0)
                {
                    // For example, "hit$left$boom" gives eventName "hit", stringParam "left" and
                    // sound "boom". Missing or empty pieces leave those fields null.
                    string[] sParams = evt.stringParameter.Split('$');
                    evtData.eventName = sParams[0];
                    if (sParams.Length > 1 && !string.IsNullOrEmpty(sParams[1]))
                    {
                        evtData.stringParam = sParams[1];
                    }
                    if (sParams.Length > 2 && !string.IsNullOrEmpty(sParams[2]))
                    {
                        evtData.sound = sParams[2];
                    }
                }
                evtData.intParam = evt.intParameter;
                evtData.floatParam = evt.floatParameter;
                onDragonBoneEvent(evtData);
            }
        }

        public event System.Action<EventData> onDragonBoneEvent;
    }
}

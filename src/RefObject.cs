/*
 * Serializable pairs of a string key and a value; the two empty subclasses set the value type to
 * RefObject or RefAudioClip.
 */
using CommonCode;
using System.Runtime.CompilerServices;
using System;
using UnityEngine;

namespace CommonCode
{
    [Serializable]
    public class KeyRef<T>
    {
        public string _key;
        [NoLabel]
        public T _val;
    }

    [Serializable]
    public class KeyRefObj : KeyRef<RefObject> { };
    [Serializable]
    public class KeyRefAudio : KeyRef<RefAudioClip> { }
}

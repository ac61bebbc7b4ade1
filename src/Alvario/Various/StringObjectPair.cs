/*
 * Serializable pairing of a string key with a value of type T, both fields stored by Unity.
 */
using System;
using UnityEngine;

namespace Alvario.Various
{
    [Serializable]
    public class StringObjectPair<T>
    {
        [SerializeField]
        public T Obj;
        
        [SerializeField]
        public string Key;
    }
}

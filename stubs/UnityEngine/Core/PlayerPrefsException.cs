// Stand-in for Unity's PlayerPrefsException (UnityEngine): PlayerPrefs could not store a value.
using System;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }
}

/*
 * Unity-serializable shape that holds a message string and an integer code, read and written by
 * field name.
 */
using System;
using UnityEngine;

namespace Alvario.Modules.ConfigModule.Server
{
    [Serializable]
    public class ServerErrorResponse
    {
        [SerializeField] public string message;
        [SerializeField] public int code;
    }
}

/*
 * Unity-serializable wrapper that holds an array of VersionMeta entries in its Metas field.
 */
using System;
using Alvario.Modules.ConfigModule;
using UnityEngine;

namespace Alvario.Modules.ConfigModule.Server
{
    [Serializable]
    public class ServerMetaResponse
    {
        [SerializeField] public VersionMeta[] Metas;
    }
}

 using System;
using UnityEngine;

namespace Alvario.Modules.Input
{
    public abstract class Input
    {
        public static float MoveDistance = 20f;
        
        public abstract event Action<Vector3> Click;
        public abstract event Action<Vector3> Move;
        public abstract event Action<Vector3> Release;
        public abstract event Action<Vector3> Press;
        public abstract event Action<Vector3> Stationary;
        public abstract event Action<float> Zoom;
        public abstract event Action<float> Rotate;
        public abstract event Action<Vector3> ActiveInput;

        protected Vector3 LastPosition { get; set; }
        
        protected TouchState State = TouchState.None;
        
        protected enum TouchState
        {
            Move,
            Zoom,
            None
        }
        
        /// <summary>
        /// Makes the game check for touches. Unfortunately you cannot add events automatic to gameobjects, because unity doesn't have a working touch detection function.
        /// </summary>
        public abstract void Update();
    }
}

/*
 * Carries a loaded asset of type T; LoadingDone raises OnDone with this operation when any handler
 * is subscribed.
 */
using System;

namespace JaldaVex
{
    public class AssetLoadOperation<T>
    {
        T asset;

        public T Asset
        {
            get { return asset; }
            set { asset = value; }
        }

        public event Action<AssetLoadOperation<T>> OnDone;

        public void LoadingDone()
        {
            if (OnDone != null)
                OnDone(this);
        }
    }
}

/*
 * Tracks progress of loading a fixed number of assets: each LoadedAsset call adds an equal share
 * of 100 to CurrentLoadingPercent and raises the change event, and LoadingDone raises OnDone.
 */
using System;

using UnityEngine;

namespace JaldaVex
{
    public class MultipleAssetLoadOperation
    {
        UnityEngine.Object[] assets;

        float currentLoadingPercent;
        float loadingPercentStep;

        public MultipleAssetLoadOperation(int assetCount)
        {
            assets = new UnityEngine.Object[assetCount];

            // Four assets give a step of 25; an assetCount of 0 gives an infinite step from float
            // division.
            loadingPercentStep = 100 / (float)assetCount;
        }

        public UnityEngine.Object[] Assets
        {
            get { return assets; }
        }
        
        public float CurrentLoadingPercent
        {
            get { return currentLoadingPercent; }
            private set
            {
                currentLoadingPercent = value;

                // Every assignment notifies, even when the value is unchanged.
                if(OnCurrentLoadingPercentChanged != null)
                    OnCurrentLoadingPercentChanged(value);
            }
        }

        public event Action<float> OnCurrentLoadingPercentChanged;
        public event Action<MultipleAssetLoadOperation> OnDone;

        public void LoadedAsset()
        {
            CurrentLoadingPercent += loadingPercentStep;
        }

        public void LoadingDone()
        {
            if(OnDone != null)
                OnDone(this);
        }
    }
}

using System;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Currency
{
    /// <summary>
    /// Flies coins from the parent to a target that is read again every frame, since it can move.
    /// </summary>
    public class CoinTransferAnimation
    {
        private readonly Transform parent;
        private readonly GameObject coinPrefab;
        private readonly Func<Vector3> target;

        public CoinTransferAnimation(Transform parent, GameObject coinPrefab, Func<Vector3> target)
        {
            this.parent = parent;
            this.coinPrefab = coinPrefab;
            this.target = target;
        }

        /// <summary>
        /// Coins leave one after another over the first half of duration and each flies for half of
        /// it, so the last one lands at the end.
        /// </summary>
        public void spawnNewCoins(int count, float duration)
        {
            for (var i = 0; i < count; i++)
            {
                var coin = Object.Instantiate(coinPrefab);
                coin.transform.SetParent(parent, false);
                var start = parent.position;
                coin.transform.position = start;
                var elapsed = -duration * i / (2f * count);
                ASync.EveryFrame(() =>
                {
                    elapsed += Time.deltaTime;
                    var progress = Mathf.Clamp01(elapsed / (duration / 2));
                    coin.transform.position = start + (target() - start) * progress;
                    if (progress < 1) return true;
                    Object.Destroy(coin);
                    return false;
                });
            }
        }
    }
}

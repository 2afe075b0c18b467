/*
 * Hands out a fixed amount of one currency each time a configured wait passes, counting from when
 * the component wakes and then from each gift. LateUpdate polls TimeLeft every frame; once it
 * reaches zero the gift goes through the global Store, GiftReceived reports the change in stock,
 * and RewardDate restarts the wait.
 */
using UnityEngine;
using System;

namespace Market
{
    /// <summary>
    /// Timed rewars without Store reference.
    /// </summary>
    public class TimedGift : MonoBehaviour
    {
        public delegate void GiftTimeHandler(float coinsReceived);

        /// <summary>
        /// Raised when Gift is received.
        /// </summary>
        public event GiftTimeHandler GiftReceived;

        [SerializeField]private string m_currencyId;
        [SerializeField]private float m_gift;
        [SerializeField]private float m_daysToWait;
        [SerializeField]private float m_minutesToWait;
        [SerializeField]private float m_secondsToWait;
        [SerializeField]private StorageSJSON m_storage;

        private DateTime m_rewardDate;

        public string CurrencyId { get { return m_currencyId; } set { m_currencyId = value; } }
        public Currency Currency { get { return Store.Current.FindCurrency(CurrencyId); } }
        public float Gift { get { return m_gift; } set { m_gift = value; } }
        public float DaysToWait { get { return m_daysToWait; } set { m_daysToWait = value; } }
        public float MinutesToWait { get { return m_minutesToWait; } set { m_minutesToWait = value; } }
        public float SecondsToWait { get { return m_secondsToWait; } set { m_secondsToWait = value; } }
        public virtual DateTime RewardDate { get { return m_rewardDate; } set { m_rewardDate = value; } }

        private void Awake()
        {
            // Starting the clock at wake-up means the first gift comes one full wait after the
            // component loads.
            m_rewardDate = DateTime.Now;
        }

        private void LateUpdate()
        {
            if (TimeLeft() <= TimeSpan.Zero)
            {
                Currency currency = Currency;
                // If the currency id matches nothing, no gift is given and RewardDate is not
                // reset, so the check repeats every frame.
                if (currency != null)
                {
                    float stock = currency.Stock;
                    Store.Current.Give(currency, Gift);
                    // The event reports the actual change in stock, read before and after Give,
                    // rather than the Gift setting.
                    stock = currency.Stock - stock;
                    if (GiftReceived != null)
                    {
                        GiftReceived(stock);
                    }
                    RewardDate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Returns the time elapsed since the last time the gift was gave.
        /// </summary>
        public TimeSpan TimeElapsed()
        {
            return DateTime.Now - RewardDate;
        }

        /// <summary>
        /// Returns the time left untill the gift is given.
        /// </summary>
        public TimeSpan TimeLeft()
        {
            // The three wait parts add up: RewardDate 12:00 with 0 days, 5 minutes and 30 seconds
            // is due at 12:05:30, and at 12:06 this returns minus 30 seconds.
            DateTime time = RewardDate;
            time = time.AddDays(DaysToWait);
            time = time.AddMinutes(MinutesToWait);
            time = time.AddSeconds(SecondsToWait);
            return time - DateTime.Now;
        }
    }
}

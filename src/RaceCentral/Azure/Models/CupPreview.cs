/*
 * Cup summary for listings: identifiers, name, participation flag, entry fee, a prize array for
 * each reward kind, category, map previews, expiry flag and remaining time.
 */
using System;
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class CupPreview
    {
        public CupPreview()
        {
        }

        public string CupId { get; set; }

        public string CupPoolId { get; set; }

        public string Name { get; set; }

        public bool Participated { get; set; }

        public int EntryFee { get; set; }

        /// <summary>
        /// Prize arrays are presumably indexed by finishing position.
        /// </summary>
        public int[] CoinPrizes { get; set; }

        public int[] TicketPrizes { get; set; }

        public int[] LeaguePointPrizes { get; set; }

        public int[] ExperiencePrizes { get; set; }

        public CupCategory Category { get; set; }

        public List<CupMapPreview> CupMapPreviews { get; set; }

        public bool Expired { get; set; }

        /// <summary>
        /// Not nullable, so it defaults to zero when unset.
        /// </summary>
        public TimeSpan TimeLeft { get; set; }
    }
}

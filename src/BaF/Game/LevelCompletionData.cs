/*
 * Serializable record of one finished level: rating criteria, stars, captured bees, remaining
 * honey pots and play time.
 */
using System;

namespace DorneBex.BaF.Game
{
    [Serializable]
    public struct LevelCompletionData
    {
        public LevelRatingCriteria ratingCriteria;
        public int stars;
        public int capturedBees;
        public int remainigHoneyPots;
        public int playTime;
    }
}

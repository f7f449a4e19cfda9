/*
 * Shared tuning constants (six integers and one float) plus a Quality enum whose levels run from
 * TOXIC (0) up to EXCELENT (4), in declaration order.
 */
namespace Common
{
    public class Constants
    {
        public const int MIN_SEEDS_TO_SOW = 10;
        public const int PROCESSING_ENERGY_CONSUMPTION = 30;
        public const int WINDMIL_POWER = 30;
        public const int FERTILIZER_IMPACT = 30;
        public const int SMOKE_PIECE_IMPACT = 3;
        public const float PROCESSED_PRODUCT_PRICE_BONUS = 1.2f;
        public enum Quality
        {
            TOXIC,
            BAD,
            FAIR,
            GOOD,
            EXCELENT
        };
    }
}

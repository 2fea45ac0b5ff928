namespace Keplerth
{
    /// <summary>
    /// Designer-side names of the DNA card types (ConfigCards.Type). Type 0 cards go on the left
    /// (master) formula panel, every other type on the right one.
    /// </summary>
    public class DNADesignerInfo
    {
        public enum DNADesignerType
        {
            Master = 0,
            Attack = 1,
            Shield = 2,
            Assistance = 3,
            Defence = 4,
            Victory = 5,
            Rebount = 6,
            IonSkin = 7,
            Wealth = 8,
            Resist = 9,
        }
    }
}

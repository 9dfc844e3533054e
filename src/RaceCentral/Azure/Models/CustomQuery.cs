/*
 * Generic holders for two or three values of any types, set by the constructor. The setters are
 * internal, so only code in the same assembly can change the values afterwards.
 */
namespace RaceCentral.Azure.Models
{
    public class CustomQuery<T, Y>
    {
        public CustomQuery(T firstItem, Y secondItem)
        {
            this.FirstItem = firstItem;
            this.SecondItem = secondItem;
        }

        public T FirstItem { get; internal set; }

        public Y SecondItem { get; internal set; }
    }

    public class CustomQuery<T, Y, Z>
    {
        public CustomQuery(T firstItem, Y secondItem, Z thirdItem)
        {
            this.FirstItem = firstItem;
            this.SecondItem = secondItem;
            this.ThirdItem = thirdItem;
        }

        public T FirstItem { get; internal set; }

        public Y SecondItem { get; internal set; }

        public Z ThirdItem { get; internal set; }
    }
}

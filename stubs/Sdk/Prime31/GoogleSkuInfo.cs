// Stand-in for Prime31 Google billing: a product as the store lists it.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string productId;
		public string priceCurrencyCode;
		public long priceAmountMicros;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}", productId, title, price);
		}
	}
}

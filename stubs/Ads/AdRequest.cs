// Stand-in for the Google Mobile Ads Unity plugin's AdRequest, AdRequest.Builder and Gender
// (GoogleMobileAds.Api): the request is built as the game asks and never sent, so its targeting is
// not kept.
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Male,
		Female
	}

	public class AdRequest
	{
		AdRequest()
		{
		}

		public class Builder
		{
			public Builder SetGender(Gender gender)
			{
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}

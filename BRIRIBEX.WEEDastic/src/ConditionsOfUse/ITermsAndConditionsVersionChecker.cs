/*
 * Contract for checking acceptance of the conditions of use and data privacy, recording it,
 * pushing it to the cloud, and fetching the localized texts.
 */
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse
{
	public interface ITermsAndConditionsVersionChecker
	{
		bool HasUserAcceptedConditionsOfUse();
		bool HasUserAcceptedDataPrivacy();
		Task<bool> AcceptConditionsOfUse();
		Task<bool> EnsureConditionsAcceptanceIsStoredInCloud();
		void AcceptDataPrivacy();
		string GetLocalizedConditionsOfUse();
		string GetLocalizedDataPrivacy();
	}
}

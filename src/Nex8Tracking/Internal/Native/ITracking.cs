using System;

namespace Nex8Tracking.Internal.Native
{
	/// <summary>
	/// The platform layer Tracker hands its calls to (iOS native or the log-only Stub).
	/// </summary>
	interface ITracking
	{
		void InitializeTracker(string sdkKey);
		void SetTrackingMode(int trackingMode);
		void OpenedApp();
		void OptOutTracking();
		void GetOptOutUrl(Action<string> callback);
		void StartSession();
		void EndSession();
		void DisplayedItems(string jsonString);
		void AddedToShippingCart(string jsonString);
		void BoughtItems(string jsonString);
		void RegisteredMember(string jsonString);
		void LoggedIn(string jsonString);
	}
}

/*
 * Holds one stored showcase: the models chosen for it, its collection, event, like count and start
 * time. FacebookPostId is not set by the constructor and stays null until assigned.
 */
using System;

namespace Backend.Requests.Internal
{
	public class ShowcaseStoreData
	{
		public ShowcaseStoreData(int showcaseID, BasicUserData[] selectedModels, int collectionId, int eventID, int likes,
			DateTime startTime)
		{
			ShowcaseID = showcaseID;
			SelectedModels = selectedModels;
			CollectionId = collectionId;
			EventID = eventID;
			Likes = likes;
			StartTime = startTime;
		}

		public int ShowcaseID;
		public BasicUserData[] SelectedModels;
		public int CollectionId;
		public int EventID;
		public int Likes;
		public string FacebookPostId;
        public DateTime StartTime;
	}
}

/*
 * Declares the callback that receives a beauty feed batch together with request and backend
 * errors.
 */
using Fashionista.BeautyFeed;
using Backend.Requests;

namespace Fashionista.BeautyFeed
{
	public delegate void FeedBatchCompleteCallback(BeautyFeedBatch feedBatch, RequestError requestError, BackendError backendError);
}

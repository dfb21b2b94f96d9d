/*
 * Declares the callback that receives a feed batch together with request and backend errors.
 */
using Fashionista.Feed;
using Backend.Requests;
namespace Fashionista.Feed
{
	public delegate void FeedBatchCompleteCallback(FeedBatch feedBatch, RequestError requestError, BackendError backendError);
}

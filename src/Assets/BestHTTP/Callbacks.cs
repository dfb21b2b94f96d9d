/*
 * Declares the delegate signatures for HTTP request hooks: before headers are sent, before a
 * redirect, download and upload progress, header enumeration and completion.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
    /// <summary>
    /// Download counts are int, unlike the long counts of the upload progress delegate.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}

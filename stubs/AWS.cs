// Stand-in for the AWS SDK for Unity (callback API) as far as the app uses it: regions, the Unity
// initializer, anonymous Cognito credentials and S3 get and post. S3 is a server that is out of
// reach, so each bucket is a folder under HostSettings.S3Folder and an object is the file
// <S3Folder>/<bucket>/<key>. Callbacks run on a following frame on the object given to
// UnityInitializer.AttachToGameObject, or at once when none was given.
using System;
using System.Collections;
using System.IO;
using System.Net;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using Amazon.S3.Model;
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint();
    }

    public static class UnityInitializer
    {
        internal static UnityMainThreadDispatcher dispatcher;

        /// <summary>The SDK's callbacks run on this object's frames from now on.</summary>
        public static void AttachToGameObject(GameObject gameObject)
        {
            dispatcher = gameObject.GetComponent<UnityMainThreadDispatcher>() ?? gameObject.AddComponent<UnityMainThreadDispatcher>();
        }

        internal static void Post(Action action)
        {
            if (dispatcher != null)
            {
                dispatcher.StartCoroutine(UnityMainThreadDispatcher.Later(action));
            }
            else
            {
                action();
            }
        }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class AmazonWebServiceRequest
    {
    }

    public class AmazonWebServiceResponse
    {
        public HttpStatusCode HttpStatusCode { get; set; }
    }

    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse
    {
        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse;
}

namespace Amazon.Runtime.Internal
{
    /// <summary>Runs the SDK's callbacks on the engine's frames.</summary>
    public class UnityMainThreadDispatcher : MonoBehaviour
    {
        internal static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }
    }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>Anonymous identity-pool credentials; there is no sign-in here.</summary>
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }
    }
}

namespace Amazon.S3
{
    public class S3CannedACL
    {
        public static readonly S3CannedACL Private = new S3CannedACL();
    }

    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string message) : base(message)
        {
        }
    }

    public interface IAmazonS3
    {
        void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback);
        void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback);
    }

    public class AmazonS3Client : IAmazonS3
    {
        public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        /// <summary>
        /// Reads the object. A missing bucket or key gives an AmazonS3Exception and a response with
        /// status NotFound and no ResponseStream.
        /// </summary>
        public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback)
        {
            var result = new AmazonServiceResult<GetObjectRequest, GetObjectResponse>
            {
                Request = new GetObjectRequest { BucketName = bucketName, Key = key },
                Response = new GetObjectResponse()
            };
            UnityInitializer.Post(() =>
            {
                string path = Path.Combine(HostSettings.S3Folder, bucketName, key);
                if (File.Exists(path))
                {
                    result.Response.ResponseStream = new MemoryStream(File.ReadAllBytes(path));
                    result.Response.HttpStatusCode = HttpStatusCode.OK;
                }
                else
                {
                    result.Exception = new AmazonS3Exception("The specified key does not exist: " + bucketName + "/" + key);
                    result.Response.HttpStatusCode = HttpStatusCode.NotFound;
                }
                callback(result);
            });
        }

        /// <summary>
        /// Writes the request's InputStream (then closed, as the SDK does) as the object. A missing
        /// bucket gives an AmazonS3Exception and a response with status NotFound.
        /// </summary>
        public void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback)
        {
            var result = new AmazonServiceResult<PostObjectRequest, PostObjectResponse>
            {
                Request = request,
                Response = new PostObjectResponse()
            };
            UnityInitializer.Post(() =>
            {
                string bucket = Path.Combine(HostSettings.S3Folder, request.Bucket);
                if (Directory.Exists(bucket))
                {
                    string path = Path.Combine(bucket, request.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (Stream input = request.InputStream)
                    using (FileStream output = File.Create(path))
                    {
                        input.CopyTo(output);
                    }
                    result.Response.HttpStatusCode = HttpStatusCode.NoContent;
                }
                else
                {
                    request.InputStream.Dispose();
                    result.Exception = new AmazonS3Exception("The specified bucket does not exist: " + request.Bucket);
                    result.Response.HttpStatusCode = HttpStatusCode.NotFound;
                }
                callback(result);
            });
        }
    }
}

namespace Amazon.S3.Model
{
    public class GetObjectRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class GetObjectResponse : AmazonWebServiceResponse
    {
        public Stream ResponseStream { get; set; }
    }

    public class PostObjectRequest : AmazonWebServiceRequest
    {
        public string Bucket { get; set; }
        public string Key { get; set; }
        public Stream InputStream { get; set; }
        public S3CannedACL CannedACL { get; set; }
    }

    public class PostObjectResponse : AmazonWebServiceResponse
    {
    }
}

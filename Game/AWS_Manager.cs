/*
 * Moves text files between an Amazon S3 bucket and the GenData folder under Unity's persistent
 * data path, using the given name plus ".txt" as the object key. A Cognito identity pool supplies
 * the credentials, and the S3 client is built from them on first use. Both are in US East 1 and
 * shared by every method. Downloads use the SDK's callback-style GetObjectAsync and act only
 * inside the callback, so their effects appear after the response arrives. Uploads open a local
 * file and send it with PostObjectAsync as a private object, logging the outcome.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime.Internal;
using Newtonsoft.Json;

public class AWS_Manager : MonoBehaviour
{


    private IAmazonS3 _s3Client;

    private AWSCredentials _credentials;


    private bool updated = false;

    private string S3BucketName = "YOUR_S3_BUCKET_NAME";


    /// <summary>
    /// Created on the first read and cached, so later reads return the same Cognito credentials
    /// object.
    /// </summary>
    private AWSCredentials Credentials
    {
        get
        {
            if (_credentials == null)
            {
                Debug.Log("getting aws credentials");
                _credentials = new CognitoAWSCredentials("YOUR_IDENTITY_POOL_ID", RegionEndpoint.USEast1);
            }
            return _credentials;
        }
    }

    /// <summary>
    /// Built on the first read from Credentials, so the first S3 call also creates the credentials.
    /// </summary>
    private IAmazonS3 Client
    {
        get
        {
            if (_s3Client == null)
            {
                Debug.Log("getting s3Client");
                _s3Client = new AmazonS3Client(Credentials, RegionEndpoint.USEast1);
            }
            return _s3Client;
        }
    }


    private void Start()
    {
        // Attaches the AWS SDK's Unity initializer to this GameObject, which the SDK's
        // callback-style calls run through.
        UnityInitializer.AttachToGameObject(this.gameObject);
    }


    /// <summary>
    /// Returns the list at once, while lines are appended only when the GetObjectAsync callback
    /// runs. The list is therefore empty on return and fills later; a three-line object ends up as
    /// three entries.
    /// </summary>
    public List<string> Download2List(string fileNameNoExt)
    {

        List<string> outList = new List<string>();

        Client.GetObjectAsync(S3BucketName, fileNameNoExt + ".txt", (responseObj) =>
        {
            var response = responseObj.Response;
            // With no response stream, nothing is added and the list stays empty.
            if (response.ResponseStream != null)
            {
                using (var _sr = new StreamReader(response.ResponseStream))
                {
                    string line;
                    while ((line = _sr.ReadLine()) != null)
                    {
                        outList.Add(line);
                    }
                }
            }
        });

        return outList;


    }

    public void DownloadAndOverwrite(string fileNameNoExt)
    {

        Debug.Log("AWS_Manager DownloadAndOverwrite - " + S3BucketName + " - " + fileNameNoExt);

        Client.GetObjectAsync(S3BucketName, fileNameNoExt + ".txt", (responseObj) =>
        {
            Debug.Log("Client Get Object Async");

            string data = null;
            var response = responseObj.Response;


            List<string> outList = new List<string>();

            if (response.ResponseStream != null)
            {
                using (var _sr = new StreamReader(response.ResponseStream))
                {

                    Debug.Log("Writing Data");

                    data = _sr.ReadToEnd();
                }
                // File.WriteAllText replaces any existing GenData/<name>.txt and throws if the
                // GenData folder does not exist.
                File.WriteAllText(Application.persistentDataPath + "/GenData/" + fileNameNoExt + ".txt", data);
            }
        });
    }


    public void Upload(string fileNameNoExt)
    {

        Debug.Log("AWS_Manager Upload - " + fileNameNoExt);

        // FileMode.Open throws if GenData/<name>.txt does not exist locally.
        FileStream stream = new FileStream(Application.persistentDataPath + "/GenData/" + fileNameNoExt + ".txt", FileMode.Open, FileAccess.Read, FileShare.Read);

        var request = new PostObjectRequest()
        {
            Bucket = S3BucketName,
            Key = fileNameNoExt + ".txt",
            InputStream = stream,
            CannedACL = S3CannedACL.Private
        };
        
        // Success is judged only by Exception being null, and either outcome is only logged.
        Client.PostObjectAsync(request, (responseObj) =>
        {
            if (responseObj.Exception == null)
            {
                Debug.Log(string.Format("\nobject {0} posted to bucket {1}", responseObj.Request.Key, responseObj.Request.Bucket));
            }
            else
            {
                Debug.Log("\nException while posting the result object");
                Debug.Log(string.Format("\n receieved error {0}", responseObj.Response.HttpStatusCode.ToString()));
            }
        });

    }




    public void Download2Temp(string fileNameNoExt)
    {
        Debug.Log("AWS_Manager Download2Temp - " + fileNameNoExt);
        Client.GetObjectAsync(S3BucketName, fileNameNoExt + ".txt", (responseObj) =>
        {

            string data = null;
            var response = responseObj.Response;

            if (response.ResponseStream != null)
            {
                using (var _sr = new StreamReader(response.ResponseStream))
                {
                    data = _sr.ReadToEnd();
                }
                // Every call writes to the same temp.txt whatever the name, so each download
                // replaces the previous one.
                File.WriteAllText(Application.persistentDataPath + "/GenData/temp.txt", data);
            }
        });
    }

    public void UploadTemp(string fileNameNoExt)
    {

        Debug.Log("AWS_Manager UploadTemp - " + fileNameNoExt);

        // Reads the shared temp.txt but uploads it under the key <name>.txt, reversing
        // Download2Temp.
        FileStream stream = new FileStream(Application.persistentDataPath + "/GenData/temp.txt", FileMode.Open, FileAccess.Read, FileShare.Read);


        var request = new PostObjectRequest()
        {
            Bucket = S3BucketName,
            Key = fileNameNoExt + ".txt",
            InputStream = stream,
            CannedACL = S3CannedACL.Private
        };
        
        Client.PostObjectAsync(request, (responseObj) =>
        {
            if (responseObj.Exception == null)
            {
                Debug.Log(string.Format("\nobject {0} posted to bucket {1}", responseObj.Request.Key, responseObj.Request.Bucket));
            }
            else
            {
                Debug.Log("\nException while posting the result object");
                Debug.Log(string.Format("\n receieved error {0}", responseObj.Response.HttpStatusCode.ToString()));
            }
        });

    }




}

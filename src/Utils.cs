/*
 * Holds static helpers: one removes all children of a transform, and one checks connectivity. The
 * check makes a synchronous HTTPS request and returns true only when a response stream opens. It
 * also installs the certificate callback below, which decides which server certificates that
 * request and later ones accept.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

public class Utils
{
    public static string connectionCheckUrl = "https://www.apple.com";

    public static void clearTransform(Transform t)
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child is covered. The children are still present until that point.
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject.Destroy(t.GetChild(i).gameObject);
        }
    }

    public static bool checkForInternetConnection()
    {
        WebClient client = null;
        Stream stream = null;
        try
        {
            client = new WebClient();
            // ServicePointManager's callback is global to the process, so assigning it here also
            // governs other requests that go through ServicePointManager.
            ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
            // Blocks the calling thread until a response arrives or an error is thrown. Any
            // exception, such as a DNS, connection or certificate failure, is logged and counted
            // as offline.
            stream = client.OpenRead(connectionCheckUrl);
            return true;
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log(ex.Message);
            return false;
        }
        finally
        {
            if (client != null) client.Dispose();
            if (stream != null) stream.Dispose();
        }
    }

    public static bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        bool isOk = true;
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            // A host-name mismatch or a missing certificate is rejected at once, before any chain
            // check.
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
            {
                return false;
            }
            for (int i = 0; i < chain.ChainStatus.Length; i++)
            {
                // Rebuilds the chain with online revocation checks across the whole chain and a
                // one-minute fetch timeout for each status entry other than
                // RevocationStatusUnknown. The result is false if any rebuild fails.
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);
                    if (!chainIsValid)
                    {
                        isOk = false;
                    }
                }
            }
        }
        return isOk;
    }
}

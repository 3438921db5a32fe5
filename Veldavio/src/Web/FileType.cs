/*
 * Guesses a remote resource's file name or extension from one HEAD request, without downloading
 * the body. GetExtension checks the URL and gets headers through CreateGetHttpResponse. It then
 * tries Content-Disposition, then Content-Type matched against the MIME table that loadDics builds
 * once into static fields, then the last segment of the URL path. For a 301, 302 or 303 response
 * it calls itself on the Location header. Every outcome, failures included, comes back as a
 * FileTypeResult whose Message holds any error text, so no exception is thrown.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.IO; 
using System.Text;
namespace Veldavio.Web
{
	public class FileType
	{

        /// <summary>
        /// Static cookie set that is read and written only inside CreateGetHttpResponse; it starts
        /// null and is shared by every call in the process.
        /// </summary>
        private static CookieCollection cookies = null;
        /// <summary>
        /// Becomes true once loadDics has filled dics, so later calls skip rebuilding the table.
        /// </summary>
        private static bool isLoaded = false;
        /// <summary>
        /// Maps an extension, with its leading dot, to a MIME type; it stays null until the first
        /// GetExtension call that sees a non-empty Content-Type.
        /// </summary>
        private static Dictionary<string, string> dics = null;
        /// <summary>
        /// Tries sources in a fixed order and returns at the first one that applies, so Filename
        /// and FileType are never both set by one call.
        /// </summary>
        public static FileTypeResult GetExtension(string url)
        {
            var result = new FileTypeResult();
            if (url == null || !url.StartsWith("http"))
            {
                result.Message = "不是合法的地址";
                return result;
            }

            // Url is recorded only after validation, so a rejected address never appears in the
            // result.
            result.Url = url;
            HttpWebResponse response = null;
            try
            {
                // Uses a 3000 ms timeout and no cookies; anything thrown here lands in the catch
                // below.
                response = CreateGetHttpResponse(url, 3000, null);
                // Only a 200 response is read for headers; any other status falls through to the
                // redirect and timeout checks.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Content-Disposition        
                    var content = response.GetResponseHeader("Content-Disposition");
                    if (!string.IsNullOrEmpty(content))
                    {
                        result.Disposition = content;
                        // Both tests run on the whole header, so the dot may sit anywhere in it
                        // and not only in the name.
                        if (content.Contains("filename=") && content.Contains("."))
                        {
                            // Takes everything after the 9 characters of "filename=": attachment;
                            // filename="a.pdf" yields "a.pdf" with its quotes, and any parameters
                            // after the name are kept too.
                            result.Filename = content.Substring(content.IndexOf("filename=") + 9);
                            return result;
                        }
                    }
                    // Content-type        
                    string type = response.GetResponseHeader("Content-Type");
                    // ContentType is stored even when empty, so the caller can see what the server
                    // sent.
                    result.ContentType = type;
                    if (!string.IsNullOrEmpty(type))
                    {
                        // The table must exist before the loop below reads dics.
                        loadDics();
                        string extension = "";
                        // Matching is a case-sensitive substring search of the header, so
                        // "text/html; charset=utf-8" matches ".htm". Where one MIME value contains
                        // another, such as application/bld inside application/bld2, whichever
                        // entry the loop meets first wins.
                        foreach (KeyValuePair<string, string> item in dics)
                        {
                            if (type.Contains(item.Value))
                            {
                                extension = item.Key;
                                break;
                            }
                        }
                        // Only the ".null1" key contains ".null", so a match on
                        // application/octet-stream gives an empty FileType instead of a made-up
                        // extension.
                        if (extension.Contains(".null"))
                        {
                            extension = "";
                        }
                        // An unmatched type also leaves extension empty; in both cases this path
                        // returns without looking at the URL.
                        result.FileType = extension;
                        return result;
                    }
                    // 从URL初步判断扩展名        
                    var uri = new Uri(url);
                    // AbsolutePath holds the path without host, query or fragment: the path
                    // /files/report.pdf becomes report.pdf after the cut below.
                    var filename = uri.AbsolutePath;
                    if (filename.Contains("/"))
                    {
                        filename = filename.Substring(filename.LastIndexOf("/") + 1);
                    }

                    // Cuts at the first ? or # if either is still present in the segment.
                    if (filename.IndexOf("?") > -1) filename = filename.Substring(0, filename.IndexOf("?"));

                    if (filename.IndexOf("#") > -1) filename = filename.Substring(0, filename.IndexOf("#"));
                    // A last segment without a dot, such as "download", leaves Filename null, so
                    // the result carries only Url and the headers read so far.
                    if (filename.Contains("."))
                    {
                        result.Filename = filename;
                    }
                    return result;
                }
                // Location        
                if (response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.MovedPermanently || response.StatusCode == HttpStatusCode.SeeOther)
                {
                    // The request already has AllowAutoRedirect set, so this is a second, manual
                    // follow of a Location header that reaches this code.
                    var location = response.GetResponseHeader("Location");
                    if (!string.IsNullOrEmpty(location))
                    {
                        // The nested call starts over with its own result and the same checks, so
                        // a relative Location such as /next fails the http prefix test and comes
                        // back with the invalid-address message.
                        return GetExtension(location);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    // Sets a fixed "Timeout" message instead of the exception text used in the
                    // catch below.
                    result.Message = "Timeout";
                    return result;
                }
                // Any other status returns a result that holds only Url.
                return result;
            }
            catch (Exception ex)
            {
                // A WebException from an error status, a timeout or a failed connection, and a
                // UriFormatException, all end here as Message text, with Url still set.
                result.Message = ex.Message;
                return result;
            }
            finally
            {
                // Closes this call's response even on early returns; during a redirect the outer
                // response stays open until the nested call has returned.
                if (response != null) response.Close();
            }
        }
        /// <summary>
        /// Builds and sends a HEAD request and returns the response; exceptions are not caught here
        /// and propagate to GetExtension.
        /// </summary>
        private static HttpWebResponse CreateGetHttpResponse(string url, int timeout, CookieCollection cookiesPara)
        {
            HttpWebRequest request = null;
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                // ServicePointManager's callback is process-wide, so setting it here affects every
                // later HTTPS request the application makes, not only this one.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                request = WebRequest.Create(url) as HttpWebRequest;
                // HTTPS requests go out as HTTP/1.0, while plain http requests go out as HTTP/1.1.
                request.ProtocolVersion = HttpVersion.Version10;
            }
            else
            {
                request = WebRequest.Create(url) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version11;
            }
            // With AllowAutoRedirect the framework follows redirects itself, so the headers read
            // later usually come from the final target.
            request.AllowAutoRedirect = true;
            // HEAD asks for headers only, so no body is transferred; a server that refuses HEAD
            // answers with an error status and so causes a WebException.
            request.Method = "HEAD";
            request.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)";
            // Timeout is in milliseconds and bounds the wait for the response.
            request.Timeout = timeout;
            // This block runs only when the static cookies field is already non-null; it then
            // loads cookiesPara into a fresh container and stores cookiesPara back into that
            // field.
            if (cookies != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(cookiesPara);
                cookies = cookiesPara;
            }
            // For 4xx and 5xx statuses GetResponse throws WebException instead of returning a
            // response.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            return response;
        }
        /// <summary>
        /// Reads the whole body as UTF-8, ignoring any charset header, and disposes the stream
        /// afterwards.
        /// </summary>
        private static string GetResponseString(HttpWebResponse webresponse)
        {
            using (Stream s = webresponse.GetResponseStream())
            {
                StreamReader reader = new StreamReader(s, Encoding.UTF8);
                return reader.ReadToEnd();
            }
        }
        /// <summary>
        /// Accepts a server certificate only when the framework reported no policy errors, so this
        /// callback adds no exceptions to the normal validation.
        /// </summary>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            if (errors == System.Net.Security.SslPolicyErrors.None)
                return true;

            return false;
        }
        private static void loadDics()
        {
            // Skipping needs both conditions: dics is assigned before it is filled, and isLoaded
            // is set only after the last Add.
            if (dics != null && isLoaded == true)
            {
                return;
            }
            // Keys must be unique, or Add throws ArgumentException and leaves isLoaded false.
            dics = new Dictionary<string, string>();
            // Each value is matched as a substring of the Content-Type header, and
            // "application/bld" also occurs inside "application/bld2" on the next line.
            dics.Add(".bld", "application/bld");
            dics.Add(".bld2", "application/bld2");
            dics.Add(".pqi", "application/cprplayer");
            dics.Add(".tsp", "application/dsptype");
            dics.Add(".sdf", "application/e-score");
            dics.Add(".evy", "application/envoy");
            dics.Add(".epub", "application/epub+zip");
            dics.Add(".lcc", "application/fastman");
            dics.Add(".pfr", "application/font-tdpfr");
            dics.Add(".fif", "application/fractals");
            dics.Add(".spl", "application/futuresplash");
            dics.Add(".hta", "application/hta");
            dics.Add(".stk", "application/hyperstudio");
            dics.Add(".acx", "application/internet-property-stream");
            dics.Add(".jar", "application/java-archive");
            dics.Add(".json", "application/json");
            dics.Add(".jwc", "application/jwc");
            dics.Add(".lgh", "application/lgh");
            dics.Add(".ptlk", "application/listenup");
            dics.Add(".hqx", "application/mac-binhex40");
            dics.Add(".cpt", "application/mac-compactpro");
            dics.Add(".mbd", "application/mbedlet");
            dics.Add(".mts", "application/metastream");
            dics.Add(".doc", "application/msword");
            dics.Add(".ndwn", "application/ndwn");
            // ".null1" is a marker, not an extension; GetExtension blanks any key that contains
            // ".null".
            dics.Add(".null1", "application/octet-stream");
            dics.Add(".oda", "application/oda");
            dics.Add(".axs", "application/olescript");
            dics.Add(".pdf", "application/pdf");
            dics.Add(".prf", "application/pics-rules");
            dics.Add(".p10", "application/pkcs10");
            dics.Add(".crl", "application/pkix-crl");
            dics.Add(".ps", "application/postscript");
            dics.Add(".shw", "application/presentations");
            dics.Add(".rdf", "application/rdf+xml");
            dics.Add(".rtf", "application/rtf");
            dics.Add(".sdp", "application/sdp");
            dics.Add(".setpay", "application/set-payment-initiation");
            dics.Add(".setreg", "application/set-registration-initiation");
            dics.Add(".smi", "application/smil");
            dics.Add(".smp", "application/studiom");
            dics.Add(".ttz", "application/t-time");
            dics.Add(".toc", "application/toc");
            dics.Add(".apk", "application/vnd.android.package-archive");
            dics.Add(".thm", "application/vnd.eri.thm");
            dics.Add(".xdw", "application/vnd.fujixerox.docuworks");
            dics.Add(".mpn", "application/vnd.mophun.application");
            dics.Add(".mpc", "application/vnd.mpohun.certificate");
            dics.Add(".xls", "application/vnd.ms-excel");
            dics.Add(".msg", "application/vnd.ms-outlook");
            dics.Add(".sst", "application/vnd.ms-pkicertstore");
            dics.Add(".cat", "application/vnd.ms-pkiseccat");
            dics.Add(".stl", "application/vnd.ms-pkistl");
            dics.Add(".ppt", "application/vnd.ms-powerpoint");
            dics.Add(".mpp", "application/vnd.ms-project");
            dics.Add(".wps", "application/vnd.ms-works");
            dics.Add(".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
            dics.Add(".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            dics.Add(".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
            dics.Add(".rnx", "application/vnd.rn-realplayer");
            dics.Add(".sis", "application/vnd.symbian.install");
            dics.Add(".wmlc", "application/vnd.wap.wmlc");
            dics.Add(".wsc", "application/vnd.wap.wmlscriptc");
            dics.Add(".xar", "application/vnd.xara");
            dics.Add(".vmd", "application/vocaltec-media-desc");
            dics.Add(".vmf", "application/vocaltec-media-file");
            dics.Add(".hlp", "application/winhlp");
            // Matching is case-sensitive, so this mixed-case value matches only a header written
            // in exactly the same case.
            dics.Add(".oom", "application/x-AtlasMate-Plugin");
            dics.Add(".wis", "application/x-InstallShield");
            dics.Add(".skd", "application/x-Koan");
            dics.Add(".asp", "application/x-asap");
            dics.Add(".aab", "application/x-authoware-bin");
            dics.Add(".aam", "application/x-authoware-map");
            dics.Add(".aas", "application/x-authoware-seg");
            dics.Add(".dwg", "application/x-autocad");
            dics.Add(".bcpio", "application/x-bcpio");
            dics.Add(".bz2", "application/x-bzip2");
            dics.Add(".cdf", "application/x-cdf");
            dics.Add(".vcd", "application/x-cdlink");
            dics.Add(".chat", "application/x-chat");
            dics.Add(".ccn", "application/x-cnc");
            dics.Add(".cco", "application/x-cocoa");
            // "application/x-compress" is a substring of "application/x-compressed", so a .tgz
            // response may be reported as .z if the loop reaches this entry first.
            dics.Add(".z", "application/x-compress");
            dics.Add(".tgz", "application/x-compressed");
            dics.Add(".cpio", "application/x-cpio");
            dics.Add(".pqf", "application/x-cprplayer");
            dics.Add(".csh", "application/x-csh");
            dics.Add(".co", "application/x-cult3d-object");
            dics.Add(".lcl", "application/x-digitalloca");
            dics.Add(".dxr", "application/x-director");
            dics.Add(".vms", "application/x-dreamcast-vms");
            dics.Add(".vmi", "application/x-dreamcast-vms-info");
            dics.Add(".dvi", "application/x-dvi");
            dics.Add(".etc", "application/x-earthtime");
            dics.Add(".xll", "application/x-excel");
            dics.Add(".ebk", "application/x-expandedbook");
            dics.Add(".gca", "application/x-gca-compressed");
            dics.Add(".gps", "application/x-gps");
            dics.Add(".gtar", "application/x-gtar");
            // The key is ".x-gzip", so a gzip Content-Type is reported with that text as its
            // extension.
            dics.Add(".x-gzip", "application/x-gzip");
            dics.Add(".hdf", "application/x-hdf");
            dics.Add(".ins", "application/x-internet-signup");
            dics.Add(".iii", "application/x-iphone");
            dics.Add(".ipx", "application/x-ipix");
            dics.Add(".ips", "application/x-ipscript");
            dics.Add(".jam", "application/x-jam");
            dics.Add(".jnlp", "application/x-java-jnlp-file");
            dics.Add(".js", "application/x-javascript");
            dics.Add(".kjx", "application/x-kjx");
            dics.Add(".latex", "application/x-latex");
            dics.Add(".fm", "application/x-maker");
            dics.Add(".mps", "application/x-mapserver");
            dics.Add(".mct", "application/x-mascot");
            dics.Add(".mi", "application/x-mif");
            dics.Add(".moc", "application/x-mocha");
            dics.Add(".amc", "application/x-mpeg");
            dics.Add(".mrm", "application/x-mrm");
            dics.Add(".wmd", "application/x-ms-wmd");
            dics.Add(".wmz", "application/x-ms-wmz");
            dics.Add(".mdb", "application/x-msaccess");
            dics.Add(".crd", "application/x-mscardfile");
            dics.Add(".clp", "application/x-msclip");
            dics.Add(".dll", "application/x-msdownload");
            dics.Add(".mvb", "application/x-msmediaview");
            dics.Add(".wmf", "application/x-msmetafile");
            dics.Add(".mny", "application/x-msmoney");
            dics.Add(".pub", "application/x-mspublisher");
            dics.Add(".scd", "application/x-msschedule");
            dics.Add(".trm", "application/x-msterminal");
            dics.Add(".wri", "application/x-mswrite");
            dics.Add(".nc", "application/x-netcdf");
            dics.Add(".npx", "application/x-netfpx");
            dics.Add(".nva", "application/x-neva1");
            dics.Add(".nif", "application/x-nif");
            dics.Add(".proxy", "application/x-ns-proxy-autoconfig");
            dics.Add(".pan", "application/x-pan");
            dics.Add(".pmw", "application/x-perfmon");
            dics.Add(".pm", "application/x-perl");
            dics.Add(".p12", "application/x-pkcs12");
            dics.Add(".spc", "application/x-pkcs7-certificates");
            dics.Add(".p7r", "application/x-pkcs7-certreqresp");
            dics.Add(".p7m", "application/x-pkcs7-mime");
            dics.Add(".p7s", "application/x-pkcs7-signature");
            dics.Add(".pmd", "application/x-pmd");
            dics.Add(".prc", "application/x-prc");
            dics.Add(".rlf", "application/x-richlink");
            dics.Add(".rwc", "application/x-rogerwilco");
            dics.Add(".slc", "application/x-salsa");
            dics.Add(".nmz", "application/x-scream");
            dics.Add(".sh", "application/x-sh");
            dics.Add(".shar", "application/x-shar");
            dics.Add(".swf", "application/x-shockwave-flash");
            dics.Add(".mmf", "application/x-skt-lbs");
            dics.Add(".sprite", "application/x-sprite");
            dics.Add(".spt", "application/x-spt");
            dics.Add(".sea", "application/x-stuffit");
            dics.Add(".sca", "application/x-supercard");
            dics.Add(".sv4cpio", "application/x-sv4cpio");
            dics.Add(".sv4crc", "application/x-sv4crc");
            dics.Add(".tar", "application/x-tar");
            dics.Add(".tcl", "application/x-tcl");
            dics.Add(".tex", "application/x-tex");
            dics.Add(".texi", "application/x-texinfo");
            dics.Add(".tbp", "application/x-timbuktu");
            dics.Add(".tkined", "application/x-tkined");
            dics.Add(".roff", "application/x-troff");
            dics.Add(".man", "application/x-troff-man");
            dics.Add(".me", "application/x-troff-me");
            dics.Add(".ms", "application/x-troff-ms");
            dics.Add(".ustar", "application/x-ustar");
            dics.Add(".uue", "application/x-uuencode");
            dics.Add(".src", "application/x-wais-source");
            dics.Add(".wxl", "application/x-wxl");
            dics.Add(".crt", "application/x-x509-ca-cert");
            dics.Add(".xdma", "application/x-xdma");
            dics.Add(".xpi", "application/x-xpinstall");
            dics.Add(".mof", "application/x-yumekara");
            dics.Add(".yz1", "application/x-yz1");
            dics.Add(".zac", "application/x-zaurus-zac");
            dics.Add(".xhtml", "application/xhtml+xml");
            dics.Add(".pko", "application/ynd.ms-pkipko");
            dics.Add(".zip", "application/zip");
            dics.Add(".als", "audio/X-Alpha5");
            dics.Add(".awb", "audio/amr-wb");
            dics.Add(".snd", "audio/basic");
            dics.Add(".esl", "audio/echospeech");
            dics.Add(".ma1", "audio/ma1");
            dics.Add(".ma2", "audio/ma2");
            dics.Add(".ma3", "audio/ma3");
            dics.Add(".ma5", "audio/ma5");
            dics.Add(".imy", "audio/melody");
            // "audio/mid" also occurs inside "audio/midi" on the next line, so which of the two
            // keys a midi header gets depends on which the loop meets first.
            dics.Add(".rmi", "audio/mid");
            dics.Add(".midi", "audio/midi");
            dics.Add(".m4a", "audio/mp4a-latm");
            dics.Add(".mp3", "audio/mpeg");
            dics.Add(".nsnd", "audio/nsnd");
            dics.Add(".ogg", "audio/ogg");
            dics.Add(".tsi", "audio/tsplayer");
            dics.Add(".vib", "audio/vib");
            dics.Add(".qcp", "audio/vnd.qcelp");
            dics.Add(".vox", "audio/voxware");
            dics.Add(".aiff", "audio/x-aiff");
            dics.Add(".pae", "audio/x-epac");
            dics.Add(".mio", "audio/x-mio");
            dics.Add(".m15", "audio/x-mod");
            dics.Add(".m3u", "audio/x-mpegurl");
            dics.Add(".wax", "audio/x-ms-wax");
            dics.Add(".wma", "audio/x-ms-wma");
            dics.Add(".wmv", "audio/x-ms-wmv");
            dics.Add(".pac", "audio/x-pac");
            dics.Add(".ra", "audio/x-pn-realaudio");
            dics.Add(".rpm", "audio/x-pn-realaudio-plugin");
            dics.Add(".rmf", "audio/x-rmf");
            dics.Add(".smd", "audio/x-smd");
            dics.Add(".vql", "audio/x-twinvq");
            dics.Add(".vqe", "audio/x-twinvq-plugin");
            dics.Add(".wav", "audio/x-wav");
            dics.Add(".csml", "chemical/x-csml");
            dics.Add(".embl", "chemical/x-embl-dl-nucleotide");
            dics.Add(".gau", "chemical/x-gaussian-input");
            dics.Add(".mol", "chemical/x-mdl-molfile");
            dics.Add(".mop", "chemical/x-mopac-input");
            dics.Add(".xyz", "chemical/x-pdb");
            dics.Add(".dwf", "drawing/x-dwf");
            // This value contains "application/octet-stream", so a header of this type can match
            // the .null1 marker and come back empty if the loop reaches that entry first.
            dics.Add(".flv", "flv-application/octet-stream");
            dics.Add(".ivr", "i-world/i-vrml");
            dics.Add(".bmp", "image/bmp");
            dics.Add(".cod", "image/cis-cod");
            dics.Add(".gif", "image/gif");
            dics.Add(".ief", "image/ief");
            dics.Add(".ifs", "image/ifs");
            dics.Add(".j2k", "image/j2k");
            // No other value here occurs inside "image/jpeg", so an image/jpeg header always
            // reports .jpg and never .jpeg.
            dics.Add(".jpg", "image/jpeg");
            dics.Add(".nbmp", "image/nbmp");
            dics.Add(".jfif", "image/pipeg");
            dics.Add(".png", "image/png");
            dics.Add(".si6", "image/si6");
            dics.Add(".svg", "image/svg+xml");
            dics.Add(".svh", "image/svh");
            dics.Add(".tif", "image/tiff");
            dics.Add(".toy", "image/toy");
            dics.Add(".svf", "image/vnd.svf");
            dics.Add(".si9", "image/vnd.lgtwap.sis");
            dics.Add(".nokia-op-logo", "image/vnd.nok-oplogo-color");
            dics.Add(".rf", "image/vnd.rn-realflash");
            dics.Add(".rp", "image/vnd.rn-realpix");
            dics.Add(".si7", "image/vnd.stiwap.sis");
            dics.Add(".wbmp", "image/vnd.wap.wbmp");
            dics.Add(".wi", "image/wavelet");
            dics.Add(".cal", "image/x-cals");
            dics.Add(".ras", "image/x-cmu-raster");
            dics.Add(".cmx", "image/x-cmx");
            dics.Add(".dcx", "image/x-dcx");
            dics.Add(".eri", "image/x-eri");
            dics.Add(".fpx", "image/x-fpx");
            dics.Add(".fhc", "image/x-freehand");
            dics.Add(".ico", "image/x-icon");
            dics.Add(".pcx", "image/x-pcx");
            dics.Add(".pda", "image/x-pda");
            dics.Add(".pict", "image/x-pict");
            dics.Add(".pnm", "image/x-portable-anymap");
            dics.Add(".pbm", "image/x-portable-bitmap");
            dics.Add(".pgm", "image/x-portable-graymap");
            dics.Add(".ppm", "image/x-portable-pixmap");
            dics.Add(".qtif", "image/x-quicktime");
            dics.Add(".rgb", "image/x-rgb");
            dics.Add(".wpng", "image/x-up-wpng");
            dics.Add(".xbm", "image/x-xbitmap");
            dics.Add(".xpm", "image/x-xpixmap");
            dics.Add(".xwd", "image/x-xwindowdump");
            dics.Add(".cgi", "magnus-internal/cgi");
            dics.Add(".map", "magnus-internal/imagemap");
            dics.Add(".shtml", "magnus-internal/parsed-html");
            dics.Add(".nws", "message/rfc822");
            dics.Add(".css", "text/css");
            dics.Add(".323", "text/h323");
            // "text/html" matches any HTML header, with or without a charset parameter, and
            // reports the extension .htm.
            dics.Add(".htm", "text/html");
            dics.Add(".uls", "text/iuls");
            dics.Add(".txt", "text/plain");
            dics.Add(".rtx", "text/richtext");
            dics.Add(".sct", "text/scriptlet");
            dics.Add(".tsv", "text/tab-separated-values");
            dics.Add(".rt", "text/vnd.rn-realtext");
            dics.Add(".r3t", "text/vnd.rn-realtext3d");
            dics.Add(".jad", "text/vnd.sun.j2me.app-descriptor");
            dics.Add(".wml", "text/vnd.wap.wml");
            dics.Add(".wmls", "text/vnd.wap.wmlscript");
            dics.Add(".htt", "text/webviewhtml");
            dics.Add(".htc", "text/x-component");
            dics.Add(".hdm", "text/x-hdml");
            dics.Add(".mrl", "text/x-mrml");
            dics.Add(".etx", "text/x-setext");
            dics.Add(".sgml", "text/x-sgml");
            dics.Add(".talk", "text/x-speech");
            dics.Add(".vcf", "text/x-vcard");
            dics.Add(".mel", "text/x-vmel");
            dics.Add(".xml", "text/xml");
            dics.Add(".xul", "text/xul");
            dics.Add(".3gp", "video/3gpp");
            dics.Add(".fvi", "video/isivideo");
            dics.Add(".mp4", "video/mp4");
            dics.Add(".mpeg", "video/mpeg");
            dics.Add(".qt", "video/quicktime");
            dics.Add(".vdo", "video/vdo");
            dics.Add(".vivo", "video/vivo");
            dics.Add(".m4u", "video/vnd.mpegurl");
            dics.Add(".rv", "video/vnd.rn-realvideo");
            dics.Add(".wv", "video/wavelet");
            dics.Add(".lsx", "video/x-la-asf");
            dics.Add(".m4v", "video/x-m4v");
            dics.Add(".mng", "video/x-mng");
            dics.Add(".asf", "video/x-ms-asf");
            dics.Add(".wm", "video/x-ms-wm");
            dics.Add(".wmx", "video/x-ms-wmx");
            dics.Add(".wvx", "video/x-ms-wvx");
            dics.Add(".avi", "video/x-msvideo");
            dics.Add(".pvx", "video/x-pv-pvx");
            dics.Add(".movie", "video/x-sgi-movie");
            dics.Add(".vts", "workbook/formulaone");
            dics.Add(".ice", "x-conference/x-cooltalk");
            dics.Add(".evm", "x-lml/x-evm");
            dics.Add(".gdb", "x-lml/x-gdb");
            dics.Add(".trk", "x-lml/x-gps");
            dics.Add(".lak", "x-lml/x-lak");
            dics.Add(".lml", "x-lml/x-lml");
            dics.Add(".lmlpack", "x-lml/x-lmlpack");
            dics.Add(".ndb", "x-lml/x-ndb");
            dics.Add(".svr", "x-world/x-svr");
            dics.Add(".vre", "x-world/x-vream");
            dics.Add(".xaf", "x-world/x-vrml");
            dics.Add(".vrt", "x-world/x-vrt");

            // Set only after every entry has been added, so an interrupted fill is rebuilt on the
            // next call.
            isLoaded = true;
        }
        /// <summary>
        /// Result of GetExtension; each path fills only some of these properties and leaves the
        /// rest null.
        /// </summary>
        public class FileTypeResult
        {
            /// <summary>
            /// Set either from Content-Disposition, as everything after filename=, or from the last
            /// URL path segment when that segment has a dot.
            /// </summary>
            public string Filename { get; set; }
            /// <summary>
            /// Holds the invalid-address message, "Timeout" or an exception message; null when
            /// nothing went wrong.
            /// </summary>
            public string Message { get; set; }
            /// <summary>
            /// The raw Content-Disposition header, set whenever it is non-empty, even if no file
            /// name was taken from it.
            /// </summary>
            public string Disposition { get; set; }
            /// <summary>
            /// The raw Content-Type header, stored for every 200 response that gets past the
            /// Content-Disposition step, possibly empty.
            /// </summary>
            public string ContentType { get; set; }
            /// <summary>
            /// An extension with its leading dot from the MIME table, or empty when nothing matched
            /// or the match was the octet-stream marker.
            /// </summary>
            public string FileType { get; set; }
            /// <summary>
            /// The URL this call checked; after a manual redirect, the returned result carries the
            /// Location URL.
            /// </summary>
            public string Url { get; set; }
        }
	}
}

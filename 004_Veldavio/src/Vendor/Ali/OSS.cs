namespace Veldavio.Vendor.Ali
{
    public class OSS
    {
        public static void UploadFile(string file, string AccessKey, string Secrect, string Bucket, string path)
        {
        }
    }
}

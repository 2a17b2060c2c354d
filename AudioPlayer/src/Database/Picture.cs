/*
 * Holds a picture's description, MIME type, primary flag and raw bytes in BaseEntity's table, one
 * entry per property name. Unset values read as null or false, and Width and Height always read 0.
 */
using AudioPlayer.Entity;
using AudioPlayer.Plugin.Storage;

namespace AudioPlayer.Database
{
    class Picture : BaseEntity, IPicture
    {
        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue<string>("Description", value); }
        }

        public string Mimetype
        {
            get { return GetValue<string>("Mimetype"); }
            set { SetValue<string>("Mimetype", value); }
        }

        public bool Primary
        {
            get { return GetValue<bool>("Primary"); }
            set { SetValue<bool>("Primary", value); }
        }

        public byte[] Bytes
        {
            // Returns the stored array itself, not a copy.
            get { return GetValue<byte[]>("Bytes"); }
            set { SetValue<byte[]>("Bytes", value); }
        }

        public int Width
        {
            get { return 0; }
        }

        public int Height
        {
            get { return 0; }
        }
    }
}

/*
 * Describes the version information the client receives as a tree of nested payloads, and the JSON
 * nesting mirrors the class nesting. ApplicationVersionsResultData holds BuildData and
 * ResourceData. BuildData splits into one current build number per platform and a list of
 * unsupported build numbers per platform. ResourceData holds a single GenericResource made of a
 * version number and a URL. Each level writes its children with WriteObject and reads them with
 * TrySetObject, so every child sits under its parent's key.
 */
using System;
using Backend.Serialization;

namespace Backend.Requests
{
    public class ApplicationVersionsResultData : IJsonSerializable
    {
        /// <summary>
        /// Nested under APPLICATION_BUILDS and holds both the current and the unsupported build
        /// numbers.
        /// </summary>
        public BuildData Builds;
        public ResourceData Resources;

        public ApplicationVersionsResultData()
        {
        }

        public ApplicationVersionsResultData(BuildData builds, ResourceData resources)
        {
            Builds = builds;
            Resources = resources;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.APPLICATION_BUILDS, Builds);
            serializer.WriteObject(JsonFields.APPLICATION_RESOURCES, Resources);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(JsonFields.APPLICATION_BUILDS, ref Builds);
            jsonObject.TrySetObject(JsonFields.APPLICATION_RESOURCES, ref Resources);
        }

        /// <summary>
        /// Groups the build numbers under two separate keys. This lets the same platform keys
        /// appear again at each level without clashing.
        /// </summary>
        public class BuildData : IJsonSerializable
        {
            public CurrentVersionData CurrentVersion;
            public UnsupportedVersionData UnsupportedVersions;

            public BuildData()
            {
            }

            public BuildData(CurrentVersionData currentVersion, UnsupportedVersionData unsupportedVersions)
            {
                CurrentVersion = currentVersion;
                UnsupportedVersions = unsupportedVersions;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.APPLICATION_CURRENT_VERSION, CurrentVersion);
                serializer.WriteObject(JsonFields.APPLICATION_UNSUPPORTED_VERSIONS, UnsupportedVersions);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetObject(JsonFields.APPLICATION_CURRENT_VERSION, ref CurrentVersion);
                jsonObject.TrySetObject(JsonFields.APPLICATION_UNSUPPORTED_VERSIONS, ref UnsupportedVersions);
            }

            /// <summary>
            /// One int per platform. It uses the same APPLICATION_PLATFORM_ANDROID and
            /// APPLICATION_PLATFORM_IOS keys as UnsupportedVersionData, and only the parent key
            /// tells the two apart.
            /// </summary>
            public class CurrentVersionData : IJsonSerializable
            {
                public int Android;
                public int IOS;

                public CurrentVersionData()
                {
                }

                public CurrentVersionData(int android, int ios)
                {
                    Android = android;
                    IOS = ios;
                }

                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.APPLICATION_PLATFORM_ANDROID, Android);
                    serializer.WriteValue(JsonFields.APPLICATION_PLATFORM_IOS, IOS);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.APPLICATION_PLATFORM_ANDROID, ref Android);
                    jsonObject.TrySetValue(JsonFields.APPLICATION_PLATFORM_IOS, ref IOS);
                }
            }

            /// <summary>
            /// Holds arrays of build numbers per platform. For example, Android = [12, 13] goes out
            /// as an int array under the Android platform key.
            /// </summary>
            public class UnsupportedVersionData : IJsonSerializable
            {
                public int[] Android;
                public int[] IOS;

                public UnsupportedVersionData()
                {
                }

                public UnsupportedVersionData(int[] android, int[] ios)
                {
                    Android = android;
                    IOS = ios;
                }

                /// <summary>
                /// The arrays hold plain ints, so they go through WriteValue rather than
                /// WriteObject, which this code uses for arrays of serializable objects.
                /// Deserialize reads them back with TrySetArray.
                /// </summary>
                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.APPLICATION_PLATFORM_ANDROID, Android);
                    serializer.WriteValue(JsonFields.APPLICATION_PLATFORM_IOS, IOS);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetArray(JsonFields.APPLICATION_PLATFORM_ANDROID, ref Android);
                    jsonObject.TrySetArray(JsonFields.APPLICATION_PLATFORM_IOS, ref IOS);
                }
            }
        }

        /// <summary>
        /// Holds a single GenericResource under APPLICATION_ITEMS.
        /// </summary>
        public class ResourceData : IJsonSerializable
        {
            public GenericResource Items;

            public ResourceData()
            {
            }

            public ResourceData(GenericResource items)
            {
                Items = items;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.APPLICATION_ITEMS, Items);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetObject(JsonFields.APPLICATION_ITEMS, ref Items);
            }

            /// <summary>
            /// An integer version paired with a URL string, both written as flat values and read
            /// back from the same keys.
            /// </summary>
            public class GenericResource : IJsonSerializable
            {
                public int Version;
                public string URL;

                public GenericResource()
                {
                }

                public GenericResource(int version, string url)
                {
                    Version = version;
                    URL = url;
                }

                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.APPLICATION_VERSION, Version);
                    serializer.WriteValue(JsonFields.APPLICATION_URL, URL);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.APPLICATION_VERSION, ref Version);
                    jsonObject.TrySetValue(JsonFields.APPLICATION_URL, ref URL);
                }
            }
        }
    }
}

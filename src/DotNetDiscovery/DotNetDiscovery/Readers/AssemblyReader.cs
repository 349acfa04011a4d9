/*
 * Builds one target from a compiled assembly's metadata: its name, absolute output path, target
 * framework and the names of the assemblies it references.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using IBM.StaticAnalyzer.DiscoveryBase;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers
{
    // reads an assembly's metadata without loading it
    public class AssemblyReader : IReader
    {
        private const string TARGET_FRAMEWORK_ATTRIBUTE = "TargetFrameworkAttribute";
        private const string VERSION = "Version=";

        private string m_file;

        public AssemblyReader(string file)
        {
            // Resolved against the current directory at construction, so the output property is
            // absolute.
            m_file = Path.GetFullPath(file);
        }

        List<TargetData> IReader.read()
        {
            // PEReader owns the opened stream and disposes it with itself.
            using (PEReader pe = new PEReader(File.OpenRead(m_file)))
            {
                MetadataReader metadata = pe.GetMetadataReader();
                TargetData target = new TargetData(metadata.GetString(metadata.GetAssemblyDefinition().Name));
                List<string> references = new List<string>();
                foreach (AssemblyReferenceHandle handle in metadata.AssemblyReferences)
                {
                    references.Add(metadata.GetString(metadata.GetAssemblyReference(handle).Name));
                }
                // Backslashes become forward slashes: C:\bin\a.dll is written as C:/bin/a.dll.
                target.Properties[DotNetDiscoveryConstants.OUTPUT_PROP] = m_file.Replace(DotNetDiscoveryConstants.BACKSLASH, DotNetDiscoveryConstants.FWDSLASH);
                target.Properties[DotNetDiscoveryConstants.FRAMEWORK_PROP] = getFrameworkVersion(metadata);
                // Reference names only, without versions, joined with semicolons; an assembly with
                // no references gives an empty string.
                target.Properties[DotNetDiscoveryConstants.REFERENCES_PROP] = DotNetUtils.convertToString(references);
                return new List<TargetData> { target };
            }
        }

        // the version of the TargetFrameworkAttribute (".NETCoreApp,Version=v10.0" gives v10.0), else the runtime the assembly was built for
        private string getFrameworkVersion(MetadataReader metadata)
        {
            foreach (CustomAttributeHandle handle in metadata.GetAssemblyDefinition().GetCustomAttributes())
            {
                CustomAttribute attribute = metadata.GetCustomAttribute(handle);
                // Only attributes whose constructor is a member reference are checked, that is
                // attribute types from another assembly; attribute types defined in this assembly
                // are skipped.
                if (attribute.Constructor.Kind == HandleKind.MemberReference)
                {
                    MemberReference constructor = metadata.GetMemberReference((MemberReferenceHandle)attribute.Constructor);
                    // Matched by simple type name only, without namespace, and the first match
                    // ends the search.
                    if (constructor.Parent.Kind == HandleKind.TypeReference
                        && metadata.GetString(metadata.GetTypeReference((TypeReferenceHandle)constructor.Parent).Name).Equals(TARGET_FRAMEWORK_ATTRIBUTE))
                    {
                        BlobReader value = metadata.GetBlobReader(attribute.Value);
                        // An attribute value blob starts with a two-byte prolog before its fixed
                        // arguments; the first argument here is the framework name.
                        value.ReadUInt16(); //prolog
                        string framework = value.ReadSerializedString();
                        int index = framework.IndexOf(VERSION);
                        // A name without Version= is returned whole.
                        return (index != -1) ? framework.Substring(index + VERSION.Length) : framework;
                    }
                }
            }
            // Reached when no such attribute exists; the metadata header's runtime version string
            // is returned as is.
            return metadata.MetadataVersion;
        }
    }
}

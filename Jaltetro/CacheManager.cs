using CalteZa.Common;
using System.IO;

namespace CalteZa.Jaltetro {
  public sealed class CacheManager {

    public static void BuildCache( string libraryDir, string cacheDir, bool forceOverwrite ) {

      // A missing library folder leaves the cache untouched.
      if( !Directory.Exists( libraryDir ) )
        return;

      foreach( string file in Directory.GetFiles( libraryDir ) ) {
        // The extension test is case-sensitive, so an archive named ".ZIP" is skipped.
        if( Path.GetExtension( file ) == @".zip" ) {
          // For identifying component folder in cache directory
          string cacheFolder = Path.Combine( cacheDir, Path.GetFileNameWithoutExtension( file ) );
          // If the file is newer than any of the directories .. unzip
          if( forceOverwrite || !Directory.Exists( cacheFolder ) || File.GetLastWriteTime( file ) > Directory.GetCreationTime( cacheFolder ) ) {
            SDS_Debug.Print( @"Expanding Component {0} to {1}", file, cacheDir );
            SDS_FileUtils.ExtractZipToDir( file, cacheDir );
          }
        }
      }
    }

  }

} // namespace CalteZa.Jaltetro

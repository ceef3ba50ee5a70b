namespace Valrozo.ReqMan.Infrastructure
{
   /// <summary>
   /// The result of an conversion of a project file.
   /// </summary>
   public class ProjectFileConverterResult
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ProjectFileConverterResult"/> class.
      /// </summary>
      /// <param name="success">
      /// The indication if it is a success.
      /// </param>
      /// <param name="outputFile">
      /// The output file.
      /// </param>
      public ProjectFileConverterResult(bool success, string outputFile)
      {
         // A failed result always has a null OutputFile, so OutputFile is only meaningful when
         // Success is true.
         this.Success = success;
         this.OutputFile = outputFile;
      }

      /// <summary>
      /// Gets the output file.
      /// </summary>
      public string OutputFile { get; private set; }

      /// <summary>
      /// Gets a value indicating whether the conversion was a success.
      /// </summary>
      public bool Success { get; private set; }
   }
}

/*
 * Two small command parameter types: one carries an export file extension, and the other carries
 * nothing.
 */
namespace Valrozo.ReqMan.Infrastructure.UI {
    public class ExportCommandParameter {
        public ExportCommandParameter(string fileExtension) {
            this.FileExtension = fileExtension;
        }

        public string FileExtension { get; private set; }
    }

    public class EmptyCommandParameter {
        /// <summary>
        /// Each read returns a new instance, not a shared one.
        /// </summary>
        public static EmptyCommandParameter Empty {
            get { return new EmptyCommandParameter(); }
        }
    }
}

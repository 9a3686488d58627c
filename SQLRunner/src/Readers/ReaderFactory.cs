namespace SqlRunner.Readers
{
    using System;
    using System.Windows.Forms;

    public class ReaderFactory
    {
        #region Constructors

        /// <summary>
        /// Make the constructor private, so that no one can ever think of instantiating it.
        /// </summary>
        private ReaderFactory() {}

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a reader correpsonding with the data format that was dropped.
        /// </summary>
        /// <param name="data">Data containing dropped content.</param>
        /// <returns>A <see cref="IFolderReader"/> that will read the folder that was dropped.</returns>
        public static IFolderReader GetReader(IDataObject data)
        {
            // Checked before file drops, so content offering both comma-separated data and files
            // gets the CSV reader; swapping the checks changes that choice.
            if (data.GetDataPresent(DataFormats.CommaSeparatedValue))
            {
                return new CsvReader();
            }

            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                return new FileReader();
            }

            // Only these two formats are handled; any other drop throws rather than returning
            // null, so callers must be ready to catch this.
            throw new ArgumentException(string.Format("Data format/s {0} is/are not implemented", data.GetFormats()));
        }
        #endregion
    }
}

/*
 * Appends each message as a new line to the file whose name is given at construction.
 */
namespace ParcelFilling.ParcelFiller {
    class Logger {
        string _fileName;
        public Logger(string fileName) {
            _fileName = fileName;
        }

        public void Write(string message) {
            // AppendText creates the file if it is missing, and the file is closed again after
            // each line.
            using (System.IO.StreamWriter file = System.IO.File.AppendText(_fileName)) {
                file.WriteLine(message);
            }
        }
    }
}

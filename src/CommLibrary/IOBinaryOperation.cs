namespace CommLibrary {
    public static class IOBinaryOperation {

        /// <summary>
        /// The number of 1 KB segments that hold len bytes, the last one partly filled.
        /// </summary>
        public static int calcDataSegments_fromFileLen(int len) {
            return (len + 1023) / 1024;
        }
    }
}

public enum GPLogLevel {
    /// <summary>
    /// Levels rise in severity from VERBOSE, 0, to ERROR, 3.
    /// </summary>
    VERBOSE, INFO, WARNING, ERROR
};

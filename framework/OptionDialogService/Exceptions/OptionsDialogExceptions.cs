// <header>
// <name Value="OptionsDialogExceptions.cs" />
// </header>
using System;
using Callalor.DDP.FoundationObjects.Exceptions;


namespace Callalor.DDP.OptionDialogService.Exceptions
{
    /// <summary>
    /// Base class for GenericOptionsDialog Exceptions
    /// </summary>
    public class DDPOptionApplicationException : DDPApplicationException
    {
        /// <summary>
        /// Set in the constructors before FormatException reads it. A null description adds nothing
        /// to the message, because string concatenation treats null as empty.
        /// </summary>
        protected readonly string _description = String.Empty;

        /// <summary>
        /// Initializes a new instance of the DDPOptionApplicationException class with a 
        /// specified error message.
        /// </summary>
        /// <param name="description">A description of the error..</param>
        /// <param name="name">The name of the exception</param>
        protected DDPOptionApplicationException( string description, string name )
            : base( name ) {
            // Must come before FormatException, which appends _description. In the other order the
            // message would lack it.
            _description = description;

            // Call for enriching messageText (from this and base classes)
            FormatException();
        }

        /// <summary>
        /// Initializes a new instance of the DDPOptionApplicationException class with a 
        /// specified error message and a reference to the inner exception that 
        /// is the cause of this exception.
        /// </summary>
        /// <param name="description">A description of the error.</param>
        /// <param name="name">The name of the exception</param>
        protected DDPOptionApplicationException( string description, string name, Exception innerException )
            : base( name, innerException) {
            // Same ordering rule as the two-argument constructor.
            _description = description;
            
            // Call for enriching messageText (from this and base classes)
            FormatException();
        }

        /// <summary>
        /// Format the exception.
        /// </summary>       
        protected override void FormatException() {

            // Bring together all strings to one with constant lines at the end
            base.FormatException();
            // The message is the subclass line followed by the description. For example, "An Error
            // occurred saving the OptionNode.\n" + "x" gives that line, a line break, then "x".
            base.messageText = ExtraMessage() +
                _description; 
        }

        /// <summary>
        /// Called from this base constructor before any derived constructor body runs, so overrides
        /// must not rely on fields set in derived constructors. The default adds no prefix.
        /// </summary>
        protected virtual string ExtraMessage() {
            return string.Empty;
        }
    }
    /// <summary>
    /// Class for Exception related to General Error Handling
    /// </summary>
    public class OptionsDialogNodeOrderFileException : DDPOptionApplicationException
    {
        /// <summary>
        /// Each subclass passes a fixed name to the base; here it matches the class name.
        /// </summary>
        public OptionsDialogNodeOrderFileException( string description ) : base( description, "OptionsDialogNodeOrderFileException" ) {
        }

        public OptionsDialogNodeOrderFileException( string description, Exception innerException ) : base( description, "OptionsDialogNodeOrderFileException", innerException ) {
        }

        /// <summary>
        /// The trailing \n puts the description on its own line.
        /// </summary>
        protected override string ExtraMessage() {
            return "Error while parsing the node order file.\n";
        }
    }

    /// <summary>
    /// Summary description for OptionsDialogExceptions.
    /// </summary>
    public class OptionsDialogXmlFileException : DDPOptionApplicationException {

        public OptionsDialogXmlFileException( string description ) : base( description, "OptionsDialogXmlFileException" ) {
        }

        public OptionsDialogXmlFileException( string description, Exception innerException ) : base( description, "OptionsDialogXmlFileException", innerException ) {
        }

        protected override string ExtraMessage() {
            
            return "Error while parsing the options dialog XML file.\n";
        }
    }

    /// <summary>
    /// Summary description for OptionsDialogXmlSchemaNotFoundException.
    /// </summary>
    public class OptionsDialogSchemaNotFoundException : DDPOptionApplicationException {

        public OptionsDialogSchemaNotFoundException( string description ) : base( description, "OptionsDialogSchemaNotFoundException" ) {
        }

        public OptionsDialogSchemaNotFoundException( string description, Exception innerException ) : base( description, "OptionsDialogSchemaNotFoundException", innerException ) {
        }

        protected override string ExtraMessage() {

            return "The OptionsDialog schema file could not be found.\n";
        }
    }

    /// <summary>
    /// Summary description for OptionDialogXMLValidationException.
    /// </summary>
    public class OptionDialogXMLValidationException : DDPOptionApplicationException {

        /// <summary>
        /// The name here is "XMLValidationException", not the class name. With no description, the
        /// message is only the fixed line.
        /// </summary>
        public OptionDialogXMLValidationException()
            : base( String.Empty, "XMLValidationException" ) {
        }

        public OptionDialogXMLValidationException( string description ) : base( description, "XMLValidationException" ) {
        }

        /// <summary>
        /// Empty description, so the cause is carried only by the inner exception.
        /// </summary>
        public OptionDialogXMLValidationException( Exception innerException )
            : base( String.Empty, "XMLValidationException", innerException ) {
        }

        protected override string ExtraMessage() {
            
            return "An error occurred whilst validating an XML file. The file is not valid.\n";
        }
    }

    /// <summary>
    /// Summary description for OptionsDialogApplyException.
    /// </summary>
    public class OptionsDialogApplyException : DDPOptionApplicationException {

        public OptionsDialogApplyException( string description ) : base( description, "OptionsDialogApplyException" ) {
        }

        public OptionsDialogApplyException( string description, Exception innerException ) : base( description, "OptionsDialogApplyException", innerException ) {
        }

        protected override string ExtraMessage() {

            return "An Error occured applying Option Page settings.\n";
        }
    }

	/// <summary>
	/// Summary description for OptionsDialogResetException.
	/// </summary>
	public class OptionsDialogResetException : DDPOptionApplicationException
	{

        public OptionsDialogResetException( string description ) : base( description, "OptionsDialogResetException" ) {
        }

        public OptionsDialogResetException( string description, Exception innerException ) : base( description, "OptionsDialogResetException", innerException ) {
        }

        protected override string ExtraMessage() {
            
            return "An Error occurred reseting Option Page settings.\n";
        }
	}

	/// <summary>
	/// Summary description for OptionsDialogHelpException.
	/// </summary>
	public class OptionsDialogHelpException : DDPOptionApplicationException {
        public OptionsDialogHelpException(string description) : base(description, "OptionsDialogHelpException") { }

        public OptionsDialogHelpException(string description, Exception innerException)
            : base(description, "OptionsDialogHelpException", innerException) {
        }

        protected override string ExtraMessage() {

            return "An Error occurred displaying Option Page help.\n";
        }
    }

    /// <summary>
    /// Exception for culture changes in the options dialog.
    /// </summary>
    public class OptionsDialogCultureChangeException : DDPOptionApplicationException
    {
        public OptionsDialogCultureChangeException(string description)
            : base(description, "OptionsDialogCultureChangeException")
        {
        }

        public OptionsDialogCultureChangeException(string description, Exception innerException)
            : base(description, "OptionsDialogCultureChangeException", innerException)
        {
        }

        protected override string ExtraMessage()
        {

            return "An Error occurred changing culture in the Options Dialog.\n";
        }
    }

	///<summary>
	/// Summary description for OptionNodeSaveException.
	///</summary>
	public class OptionNodeSaveException : DDPOptionApplicationException
	{
        public OptionNodeSaveException(string description) : base(description, "OptionNodeSaveException") { }

        public OptionNodeSaveException(string description, Exception innerException)
            : base(description, "OptionNodeSaveException", innerException) {
        }

        protected override string ExtraMessage() {

            return "An Error occurred saving the OptionNode.\n";
        }
	}
	/// <summary>
	/// Exception for resource manager creation of an option node.
	/// </summary>
	public class OptionNodeResourceException : DDPOptionApplicationException
	{
        public OptionNodeResourceException(string description) : base(description, "OptionNodeResourceException") { }

        public OptionNodeResourceException(string description, Exception innerException)
            : base(description, "OptionNodeResourceException", innerException) {
        }

        protected override string ExtraMessage() {

            return "An Error occurred creating resource manager for an OptionNode.\n";
        }
    }
}

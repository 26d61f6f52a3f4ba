/*
 * Asks a device to identify itself and parses its answers. Go sends a product request, and each
 * reply passes through GotData. Product data fills the ID, version, description and extra strings;
 * a protocol array fills the list of protocol entries. The properties and ToString expose what was
 * parsed.
 */
using System;
using System.IO;

namespace OpenGPS {
  public class GarminTransactionSendId: GarminTransaction {
    // PID constants
    protected const byte _Pid_Product_Rqst  = 254;
    protected const byte _Pid_Product_Data  = 255;
    protected const byte _Pid_Ext_Product_Data = 248;
    protected const byte _Pid_Protocol_Array = 253;

    // instance variables
    private ushort _product_ID;
    private short _software_version;
    private System.String _product_description;
    private System.Collections.Queue _other;
    private System.Collections.Queue _protocols = new System.Collections.Queue();

    public GarminTransactionSendId(Stream s) : base(s) {
    }
    public void Go() {
      Go(_Pid_Product_Rqst, null, true);
    }
    protected override bool GotData(byte pid, byte[] data) {
      if (pid != _Pid_Product_Data && pid != _Pid_Ext_Product_Data &&
  pid != _Pid_Protocol_Array) {
 // Extended product data is accepted here but not parsed; it goes straight to the base class.
 throw (new IOException("Expecting Pid_Product_Data, " +
"Pid_Ext_Product_Data, or Pid_Protocol_Array but got pid=" + pid.ToString()));
      }
      if (pid == _Pid_Product_Data) {
        
	if (data.Length < 5) {
  throw (new IOException("Data is less than 5 bytes"));
	}
	// the first 16 bits (2 bytes) is the product ID
	_product_ID = bytesTOuint16(data[0], data[1]);
	// the next 16 bits (also 2 bytes) is the software version number
	//  multiplied by 100.
	_software_version = bytesTOsint16(data[2], data[3]);
	// Since the NULL (0x00) can be a byte of an int, the next field
	// is a series of zero or more null-terminated strings.  The first
	// string is the product description.
	_other = new System.Collections.Queue();
        char c;
	System.Text.StringBuilder sb = new System.Text.StringBuilder();
	// Bytes from offset 4 are split at each zero byte. The first string becomes the description
	// and the rest stay in _other.
	for (int i = 4; i < data.Length; ++i) {
	  c = (char)data[i];
	  if (c == '\0') {
	    _other.Enqueue(sb.ToString());
	    sb.Length = 0;
	  } else {
	    sb.Append(c);
	  }
	}
	_product_description = (System.String)_other.Dequeue();
	// Trailing bytes without a final zero are treated as a malformed packet.
	if (sb.Length > 0) {
	  throw (new IOException("Pid_Product_Data didn't end with null string terminator."));
	}
      } else if (pid == _Pid_Protocol_Array) {
	// Each entry is three bytes: a one-byte tag and a 16-bit number. They are joined as text, so
	// tag 'A' with number 10 gives "A10". Empty data gives an empty list.
	if ((data.Length%3) > 0) {
	  throw (new IOException("Pid_Protocol_Array data isn't a multiple of 3"));
	}
	_protocols = new System.Collections.Queue();
	System.Text.StringBuilder sb = new System.Text.StringBuilder(3);
	for (int i = 0; i < data.Length; i += 3) {
	  sb.Length = 0;
	  char tag = (char)data[i];
	  ushort addr = bytesTOuint16(data[i+1], data[i+2]);
	  sb.Append(tag);
	  sb.Append(addr.ToString());
	  _protocols.Enqueue(sb.ToString());
	}
      }
      // The base class decides the returned value.
      return base.GotData(pid, data);
    }
    public override string ToString() {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      sb.Append("product_ID: ");
      sb.Append(product_ID.ToString());
      sb.Append("\r\nsoftware_version: ");
      sb.Append(software_version.ToString());
      sb.Append("\r\nproduct_description: ");
      sb.Append(product_description);
      sb.Append("\r\nother:\r\n");
      foreach (System.String s in other) {
	sb.Append("    ");
	sb.Append(s);
	sb.Append("\r\n");
      }
      sb.Append("protocols:\r\n");
      foreach (System.String s in protocols) {
	sb.Append("    ");
	sb.Append(s);
	sb.Append("\r\n");
      }
      return sb.ToString();
    }
    public ushort product_ID {
      get { return (_product_ID); }
    }
    /// <summary>
    /// The raw value is the version times 100, so a stored 250 reads as 2.5.
    /// </summary>
    public float software_version {
      get { return (((float)_software_version)/100.0f); }
    }
    public System.String product_description {
      get { return (_product_description); }
    }
    /// <summary>
    /// Each call returns a fresh array copied from the queue.
    /// </summary>
    public System.String[] other {
      get {
	return ((System.String[])(new System.Collections.ArrayList(_other.ToArray())).ToArray(typeof(System.String)));
      }
    }
    public System.String[] protocols {
      get {
	return ((System.String[])(new System.Collections.ArrayList(_protocols.ToArray())).ToArray(typeof(System.String)));
      }
    }
  }
}

/*
 * A change-notifying model of one remote client, kept in the Console's student list and looked up
 * there by address and port. The address and TCP port together form its identity: they derive the
 * text Id, and they alone decide Equals and GetHashCode. Console code can merge fresh data into an
 * existing instance through Update, so bound views are notified only about fields whose values
 * actually differ. The State word packs status bits that the Is* properties decode. Every
 * notifying setter raises PropertyChanged on its own newly started thread.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Windows;

namespace IxlaZa.Wms.Teacher
{
    /// <summary>
    /// A model representing a student
    /// </summary>
    public class Student : INotifyPropertyChanged
    {
        /// <summary>
        /// State bits of a student
        /// </summary>
        const uint StateNormal = 0x1;
        const uint StateBlanked = 0x2;
        const uint StateMac = 0x20000;
        const uint StateIPhone = 0x10000000;
        /// <summary>
        /// Mac and iPhone share one mask so that IsPC can test both platform bits in a single step:
        /// a student is a PC only when neither bit is set.
        /// </summary>
        const uint StatePlatformMask = StateMac | StateIPhone;

        /// <summary>
        /// Initializes this object
        /// </summary>
        public Student()
        {
            // The field starts at 0, so this assignment passes the setter's inequality check and
            // raises a State change. At that moment no handler can be attached yet.
            State = StateNormal;
        }

        #region PropertyChanged messaging

        /// <summary>
        /// The changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called to invoke the PropertyChanged event
        /// </summary>
        /// <param name="property">The name of the changed property</param>
        private void OnPropertyChanged(string property)
        {
            // Each notification gets a fresh thread. Handlers therefore run off the thread that
            // set the property, and two quick changes may reach handlers in either order. Code
            // that touches UI objects from a handler has to marshal back itself.
            System.Threading.Thread t = new System.Threading.Thread
                (
                    new System.Threading.ThreadStart
                    (
                        () =>
                        {
                            // The handler check happens on the new thread, when it runs. A handler
                            // detached between the set and the thread start is not called.
                            if (PropertyChanged != null)
                            {
                                   PropertyChanged(this, new PropertyChangedEventArgs(property));
                            }
                        }
                    )   
                );
               t.Start();
        }
        #endregion

        /// <summary>
        /// Updates this object's properties based on another
        /// </summary>
        /// <param name="toCopy">Student to retrieve properties from</param>
        public void Update( Student toCopy )
        {
            // Each assignment goes through its setter, so only differing values raise events. Id
            // is not copied. It is rebuilt by the Address and TcpPort setters, and if only the
            // port differs, only TcpPort's setter rebuilds it. Revision, VersionDisplayString and
            // StateIconImage are not copied.
            Address = toCopy.Address;
            TcpPort = toCopy.TcpPort;
            Channel = toCopy.Channel;
            State = toCopy.State;
            LoginName = toCopy.LoginName;
            StudentName = toCopy.StudentName;
            MachineName = toCopy.MachineName;
            CurrentApplication = toCopy.CurrentApplication;
            LastWebsite = toCopy.LastWebsite;
            LastQuestion = toCopy.LastQuestion;
            Version = toCopy.Version;
            // The Thumbnail setter ignores null, so a source with no thumbnail leaves this
            // student's current one in place.
            this.Thumbnail = toCopy.Thumbnail;
        }

        /// <summary>
        /// The address of the client
        /// </summary>
        uint address;
        [System.CLSCompliant(false)]
        public uint Address
        {
            get { return this.address; }
            set
            {
                if (address != value)
                {
                    address = value;
                    // Id is rebuilt with whatever TcpPort holds now. During Update, Address is set
                    // before TcpPort, so Id may briefly pair the new address with the old port
                    // until the port is assigned.
                    this.Id = Student.IdFromAddressAndPort(value, this.TcpPort);
                    OnPropertyChanged("Address");
                }
            }
        }

        /// <summary>
        /// The client's TCP port
        /// </summary>
        uint tcpPort;
        [System.CLSCompliant(false)]
        public uint TcpPort
        {
            get { return this.tcpPort; }
            set
            {
                if (tcpPort != value)
                {
                    tcpPort = value;
                    // This mirrors the Address setter, so Id stays in step whichever of the two
                    // changes.
                    this.Id = Student.IdFromAddressAndPort(this.Address, value);
                    OnPropertyChanged("TcpPort");
                }
            }
        }

        /// <summary>
	    /// Address and port representation
	    /// </summary>
        /// <returns>IP address as string</returns>
        public string IPAddressString()
        {
            // Address holds the first octet in its lowest byte, so 0x0100A8C0 prints as
            // 192.168.0.1; the port is byte-swapped as in Id.
            return (string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}:{4}", this.Address & 0xFF,
                                                                                       (this.Address & 0xFF00) >> 8,
                                                                                       (this.Address & 0xFF0000) >> 16,
                                                                                       (this.Address & 0xFF000000) >> 24,
                                                                                       ((this.TcpPort >> 8) | (this.TcpPort << 8)) & 0xFFFF));
        }

        /// <summary>
        /// The client's version
        /// </summary>
        uint version;
        [System.CLSCompliant(false)]
        public uint Version
        {
            get { return this.version; }
            set
            {
                if (this.version != value)
                {
                    this.version = value;
                    OnPropertyChanged("Version");
                }
            }
        }

        /// <summary>
        /// The Revision of the version
        /// </summary>
        uint revision;
        [System.CLSCompliant(false)]
        public uint Revision
        {
            get { return this.revision; }
            set
            {
                if (this.revision != value)
                {
                    this.revision = value;
                    OnPropertyChanged("Revision");
                }
            }
        }

        private string versionDisplayString;

        /// <summary>
        /// Unlike the other setters, this one has no inequality check, so every assignment raises a
        /// change even when the value is the same.
        /// </summary>
        public string VersionDisplayString
        {
            get { return this.versionDisplayString; }
            set
            {
                this.versionDisplayString = value;
                OnPropertyChanged("VersionDisplayString");
            }
        }

        /// <summary>
        /// The client's channel
        /// </summary>
        uint channel;
        [System.CLSCompliant(false)]
        public uint Channel
        {
            get { return this.channel; }
            set
            {
                if (channel != value)
                {
                    channel = value;
                    OnPropertyChanged("Channel");
                }
            }
        }

        /// <summary>
        /// The login name
        /// </summary>
        string loginName;
        public string LoginName
        {
            get { return this.loginName; }
            set
            {
                if ( loginName != value )
                {
                    loginName = value;
                    OnPropertyChanged("LoginName");
                }
            }
        }

        
        /// <summary>
        /// The student name
        /// </summary>
        string studentName;
        public string StudentName
        {
            get { return this.studentName; }
            set
            {
                if (studentName != value)
                {
                    studentName = value;
                    OnPropertyChanged("StudentName");
                }
            }
        }


        /// <summary>
        /// The machine name
        /// </summary>
        private string machineName;
        public string MachineName
        {
            get { return this.machineName; }
            set
            {
                if ( machineName != value )
                {
                    machineName = value;
                    OnPropertyChanged("MachineName");
                }
            }
        }

        /// <summary>
        /// The app the client is running
        /// </summary>
        private string currentApplication;
        public string CurrentApplication
        {
            get { return this.currentApplication; }
            set
            {
                if (currentApplication != value)
                {
                    currentApplication = value;
                    OnPropertyChanged("CurrentApplication");
                }
            }
        }

        /// <summary>
        /// The last website the client has visited
        /// </summary>
        private string lastWebsite;
        public string LastWebsite
        {
            get { return this.lastWebsite; }
            set
            {
                if (lastWebsite != value)
                {
                    lastWebsite = value;
                    OnPropertyChanged("LastWebsite");
                }
            }
        }

        private string lastQuestion;
        public string LastQuestion
        {
            get { return this.lastQuestion; }
            set
            {
                if (lastQuestion != value)
                {
                    lastQuestion = value;
                    OnPropertyChanged("LastQuestion");
                }
            }
        }

        /// <summary>
        /// The student's ID
        /// </summary>
        [System.CLSCompliant(false)]
        public static string IdFromAddressAndPort(uint address, uint tcpPort)
        {
            // The lowest byte of address is the first octet of the dotted form. Example: address
            // 0x0100A8C0 gives dot1=192, dot2=168, dot3=0, dot4=1.
            uint dot4 = (address & 0xFF000000) >> 24;
            uint dot3 = (address & 0xFF0000) >> 16;
            uint dot2 = (address & 0xFF00) >> 8;
            uint dot1 = address & 0xFF;
            uint port = ((tcpPort >> 8) | (tcpPort << 8)) & 0xFFFF;

            return String.Format(CultureInfo.CurrentUICulture, "{0}.{1}.{2}.{3}:{4}", dot1, dot2, dot3, dot4, port);
        }

        private string id;
        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// A description of the student we can show in a stack trace or dialog
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentUICulture, "{0}\\{1} ({2})", this.MachineName, this.LoginName, this.Id);
        }

        public override bool Equals(object obj)
        {
            Student s = obj as Student;
            // Only the endpoint is compared, so two instances with the same address and port are
            // equal even if their names or state differ. List lookups such as
            // Console.RemoveStudent, which calls List.Remove, depend on this test.
            return s != null && this.address == s.address && this.tcpPort == s.tcpPort;
        }

        public override int GetHashCode()
        {
            // Built from the same address and port that Equals compares, so equal students hash
            // alike, a new student (whose Id was never set) included.
            return Student.IdFromAddressAndPort(this.address, this.tcpPort).GetHashCode();
        }

        /// <summary>
        /// The state of the student
        /// </summary>
        uint state;
        [System.CLSCompliant(false)]
        public uint State
        {
            get { return this.state; }
            set
            {
                // The whole word is replaced, not merged with the old bits. Every Is* flag below
                // is read from the new value.
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// The flags are independent bit tests. Example: state 0x20001 gives IsNormal and IsMac
        /// true, and IsPC, IsIPhone and IsBlanked false.
        /// </summary>
        public bool IsPC { get { return (this.state & StatePlatformMask) == 0; } }
        public bool IsMac { get { return (this.state & StateMac) != 0; } }
        public bool IsIPhone { get { return (this.state & StateIPhone) != 0; } }
        public bool IsBlanked { get { return (this.state & StateBlanked) != 0; } }
        public bool IsNormal { get { return (this.state & StateNormal) != 0; } }
      
        /// <summary>
        /// A local copy of the client's status thumbnail
        /// </summary>
        Thumbnail thumbnail;
        public Thumbnail Thumbnail
        {
            get { return this.thumbnail; }
            set
            {
                // Null is dropped without notice, so once a thumbnail is set it cannot be cleared
                // through this property.
                if (value == null)
                {
                    return;
                }

                // The event is raised only when the != comparison finds the new value differs from
                // the stored one.
                if (this.thumbnail != value)
                {
                    this.thumbnail = value;
                    OnPropertyChanged("Thumbnail");
                }
            }
        }

        /// <summary>
        /// A local copy of the client's icon
        /// </summary>
        StateIconImage stateIconImage;
        public StateIconImage StateIconImage
        {
            get { return this.stateIconImage; }
            set
            {
                // As with Thumbnail, null is ignored and the current icon is kept.
                if (value == null)
                {
                    return;
                }

                if (this.stateIconImage != value)
                {
                    this.stateIconImage = value;
                    OnPropertyChanged("StateIconImage");
                }
            }
        }
    }
}

/*
 * Looks up the papers a named Windows printer reports and keeps them in static arrays.
 * GetDefinedPapers first enumerates local and connected printers through the spooler to find the
 * printer's port. It then queries DeviceCapabilities for paper names, kind codes, sizes and
 * landscape orientation, each into an unmanaged buffer that is freed before the next query. A
 * completed lookup publishes its results in the public static fields and echoes each paper to the
 * console. GetDefPrinterConfig runs the same lookup for the default printer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing.Printing;


namespace NurEmrMaintain
{
    class PaperSizeTest
    {
        /// <summary>
        /// Combined in both EnumPrintersW calls so the list covers local printers as well as
        /// printer connections.
        /// </summary>
        const int PRINTER_ENUM_LOCAL = 0x00000002;
        const int PRINTER_ENUM_CONNECTIONS = 0x00000004;
        
        /// <summary>
        /// Capability indexes passed to DeviceCapabilities; of these the code uses only
        /// DC_PAPERNAMES, DC_PAPERS, DC_PAPERSIZE and DC_ORIENTATION.
        /// </summary>
        const int DC_FIELDS 		  = 1;
        const int DC_PAPERS		      = 2;
        const int DC_PAPERSIZE		  = 3;
        const int DC_MINEXTENT		  = 4;
        const int DC_MAXEXTENT		  = 5;
        const int DC_BINS			  = 6;
        const int DC_DUPLEX		      = 7;
        const int DC_SIZE			  = 8;
        const int DC_EXTRA		      = 9;
        const int DC_VERSION		  = 10;
        const int DC_DRIVER		      = 11;
        const int DC_BINNAMES		  = 12;
        const int DC_ENUMRESOLUTIONS  = 13;
        const int DC_FILEDEPENDENCIES = 14;
        const int DC_TRUETYPE		  = 15;
        const int DC_PAPERNAMES	      = 16;
        const int DC_ORIENTATION	  = 17;
        const int DC_COPIES		      = 18;
        const int DC_BINADJUST		  = 19;
        const int DC_EMF_COMPLIANT	  = 20;
        const int DC_DATATYPE_PRODUCED = 21;
        const int DC_COLLATE		  = 22;
        const int DC_MANUFACTURER	  = 23;
        const int DC_MODEL			  = 24;
        const int DC_PERSONALITY	  = 25;
        const int DC_PRINTRATE		  = 26;
        const int DC_PRINTRATEUNIT	  = 27;
        const int DC_PRINTERMEM	      = 28;
        const int DC_MEDIAREADY	      = 29;
        const int DC_STAPLE		      = 30;
        const int DC_PRINTRATEPPM	  = 31;
        const int DC_COLORDEVICE	  = 32;
        const int DC_NUP			  = 33;

        
        /// <summary>
        /// Declared ANSI, so the names written into the buffer are single-byte strings, which is
        /// why they are read back with PtrToStringAnsi. Called with a null output buffer, it
        /// returns an item count without filling anything.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern int DeviceCapabilities(
                string device, 
                string port, 
                short capability, 
                IntPtr outputBuffer, 
                IntPtr deviceMode);

        
        /// <summary>
        /// The W entry point is named directly, and CharSet.Auto marshals strings as Unicode,
        /// matching the Auto layout of PRINTER_INFO_5.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)] 
        static extern bool EnumPrintersW ( 
            int flags, 
            [MarshalAs(UnmanagedType.LPTStr)] string printerName, 
            int level, 
            IntPtr buffer, 
            int bufferSize, 
            out int requiredBufferSize, 
            out int numPrintersReturned );


        /// <summary>
        /// Mirrors the level-5 record that EnumPrintersW writes; records sit back to back, so
        /// record i is read at offset i times the marshalled size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)] 
        internal struct PRINTER_INFO_5 
        { 
            [MarshalAs(UnmanagedType.LPTStr)] 
            public string PrinterName; 
            [MarshalAs(UnmanagedType.LPTStr)] 
            public string PortName; 
            [MarshalAs(UnmanagedType.U4)] 
            public int Attributes; 
            [MarshalAs(UnmanagedType.U4)] 
            public int DeviceNotSelectedTimeout; 
            [MarshalAs(UnmanagedType.U4)] 
            public int TransmissionRetryTimeout; 
        } 


        [DllImport("kernel32.dll", ExactSpelling=true, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurity] 
        internal static extern int GetLastError(); 

        

        /// <summary>
        /// Parallel result arrays, assigned together only after every query in GetDefinedPapers has
        /// passed its check; an early return leaves the previous values, or null before any lookup.
        /// </summary>
        public static string[] PaperName;
        public static short[] PaperKind;
        public static int[] PWidth;
        public static int[] PHeight;

        /// <summary>
        /// True when the last printer looked up has landscape.
        /// </summary>
        public static bool LandFlag = false;


        public static void GetDefinedPapers(string printerName) 
        { 
            int pcbNeeded, pcReturned; 
            // This first call passes no buffer, so the spooler only reports the byte count it
            // needs in pcbNeeded; its return value is ignored.
            EnumPrintersW (PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS, String.Empty, 5, IntPtr.Zero, 0, out pcbNeeded, out pcReturned); 
            int bufferSize = pcbNeeded; 
            IntPtr ptr = Marshal.AllocHGlobal(bufferSize); 
            // ptr2 holds whichever capability buffer is current, and the finally block frees it
            // together with ptr, so each early return still releases both.
            IntPtr ptr2 = IntPtr.Zero; 
            try 
            { 

                EnumPrintersW (PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS, String.Empty, 5, ptr, bufferSize, out pcbNeeded, out pcReturned); 
                string szPort = null; 
                PRINTER_INFO_5 printer_info = new PRINTER_INFO_5(); 
                // A linear scan by exact name: if several entries match, the last one wins, and if
                // none does, szPort stays null.
                for (int index = 0; index < pcReturned; index++) 
                { 
                    printer_info = (PRINTER_INFO_5) Marshal.PtrToStructure (new IntPtr(ptr.ToInt64() + (long)index*Marshal.SizeOf(typeof(PRINTER_INFO_5))), typeof(PRINTER_INFO_5)); 
                    if (printer_info.PrinterName == printerName) 
                    { 
                        szPort = printer_info.PortName; 
                    } 
                } 
                int nRet = DeviceCapabilities(printerName, szPort, DC_PAPERNAMES, IntPtr.Zero, IntPtr.Zero); 
                if(nRet<0) 
                {
                    var err = GetLastError(); 
                    // The count is printed as {1} and the error code as {0}.
                    Console.WriteLine("Number of names = {1}: {0}",err,nRet); 
                    return;
                } 
                Marshal.FreeHGlobal(ptr2); 
                ptr2 = IntPtr.Zero; 
                // Each paper name occupies a fixed 64-byte slot, so n names need n*64 bytes and
                // name i starts at byte i*64.
                ptr2 = Marshal.AllocHGlobal(nRet * 64); 
                nRet = DeviceCapabilities(printerName, szPort, DC_PAPERNAMES, ptr2, IntPtr.Zero); 
                if(nRet<0) 
                { 
                    var err = GetLastError(); 
                    Console.WriteLine("Number of names = {1}: {0}",err,nRet); 
                    return;
                } 
                string[] PName = new string[nRet]; 
                for (int index = 0; index < nRet; index++) 
                { 
                    PName[index] = Marshal.PtrToStringAnsi(new IntPtr(ptr2.ToInt64() + (long)index*64)); 
                } 
                Marshal.FreeHGlobal(ptr2); 
                ptr2 = IntPtr.Zero; 
                // Paper kind codes are 16-bit values of two bytes each, read back with ReadInt16
                // at offsets 0, 2, 4 and onward.
                ptr2 = Marshal.AllocHGlobal(nRet * 2); 
                int count = DeviceCapabilities(printerName, szPort, DC_PAPERS, ptr2, IntPtr.Zero); 
                if(count<0) 
                { 
                    Console.WriteLine("No papers"); 
                    return;
                } 
                Int16[] win32Papers = new Int16[count]; 
                for (int index = 0; index < count; index++) 
                { 
                    win32Papers[index] = Marshal.ReadInt16(ptr2, index*2); 
                } 
                Marshal.FreeHGlobal(ptr2); 
                ptr2 = IntPtr.Zero; 
                // Each size is a pair of 32-bit integers, width then height, so n sizes take n*2*4
                // bytes.
                ptr2 = Marshal.AllocHGlobal(nRet * 2 * 4); 
                int count1 = DeviceCapabilities(printerName, szPort, DC_PAPERSIZE, ptr2, IntPtr.Zero); 
                if(count1<0) 
                { 
                    Console.WriteLine("No papers"); 
                    return;
                } 
                int []paperWidth = new int[count1]; 
                int []paperHeight = new int[count1]; 
                int landscapeAngle = 0; 
                int outindex = 0; 

                // The body advances index a second time, so the loop steps by two through the
                // integer pairs. With count1 = 3, index takes 0, 2 and 4, widths come from bytes
                // 0, 8 and 16, heights from bytes 4, 12 and 20, and outindex fills slots 0, 1 and
                // 2.
                for (int index = 0; index < count1 * 2; index++) 
                { 
                    paperWidth[outindex] = Marshal.ReadInt32(ptr2, (index*4)); 
                    paperHeight[outindex] = Marshal.ReadInt32(ptr2,((index+1)*4)); 
                    index++; 
                    outindex++; 
                } 
                landscapeAngle = DeviceCapabilities(printerName, szPort, DC_ORIENTATION, IntPtr.Zero, IntPtr.Zero); 
                // The printer turns portrait by 90 or 270 degrees for landscape, and answers 0 when
                // it has no landscape; each lookup sets the flag afresh.
                if(landscapeAngle == 90 || landscapeAngle == 270) 
                { 
                    LandFlag = true; 
                } 
                else
                {
                    LandFlag = false;
                }

                PWidth = paperWidth; 
                PHeight = paperHeight; 
                PaperKind = win32Papers; 
                PaperName = PName; 

                // Prints the kind, name, width and height of each of the count papers, indexing
                // all four arrays with the same i.
                for(int i=0; i < count; i++) 
                { 
                    Console.WriteLine("Paper {0} : {1}:{2}:{3}",win32Papers[i],PName[i], paperWidth[i], paperHeight[i]); 
                } 

            } 
            finally 
            { 
                // Runs on every exit path, including the early returns; ptr2 is reset to
                // IntPtr.Zero after each earlier free so the same buffer is not released twice.
                Marshal.FreeHGlobal(ptr); 
                Marshal.FreeHGlobal(ptr2); 
            } 
             

        } 


        /// <summary>
        /// A new PrintDocument's settings start on the system's default printer, so that printer's
        /// name drives the same lookup.
        /// </summary>
        public static void GetDefPrinterConfig() 
        { 
            PrintDocument printDoc = new PrintDocument(); 
            string printerName = printDoc.PrinterSettings.PrinterName; 
            GetDefinedPapers(printerName); 
        } 

     

    }


}

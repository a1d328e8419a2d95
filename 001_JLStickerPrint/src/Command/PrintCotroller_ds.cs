/*
 * Exposes one set of printer queries over two printer control classes, DS_620Control and
 * DS_RX1Control. InitSDK tries each control in turn and records in printmodel which one accepted
 * the printer name. Every query method then switches on printmodel and forwards the call to that
 * control. InitSDK must run first: before it, or after it fails, the queries return an empty
 * string or -1.
 */
using System;

namespace JL_StickerPrint.Command
{
    public class PrintCotroller_ds
    {
        public PrintCut.DS_620Control ds620 { get; set; }
        public PrintCut_DSRX.DS_RX1Control dsrx1 { get; set; }



        /// <summary>
        /// -1 means no control is selected, 1 means ds620 and 2 means dsrx1. Starting at -1 keeps
        /// the queries on their defaults until InitSDK succeeds.
        /// </summary>
        public int printmodel { get; set; } = -1;

       /// <summary>
       /// Success is a state of 1 from either control's InitSDK, and ds620 is tried first. For
       /// example, if ds620 returns 0 and dsrx1 returns 1, printmodel becomes 2 and the result is
       /// true. ds620 stays assigned even when its own init fails.
       /// </summary>
       public bool InitSDK(string PrintName)
        {
            try
            {
                ds620 = new PrintCut.DS_620Control();
                int state = ds620.InitSDK(PrintName);
                if (state != 1)
                {
                    dsrx1 = new PrintCut_DSRX.DS_RX1Control();
                    state = dsrx1.InitSDK(PrintName);
                    if (state != 1)
                    {
                        this.printmodel = -1;
                        return false;
                    }
                    else
                    {
                        this.printmodel = 2;
                        return true;
                    }
                }
                else
                {
                    this.printmodel = 1;
                    return true;
                }

            }
            catch (Exception ex)
            {
                // An exception from either attempt clears the selection, so later queries take
                // their default branch.
                this.printmodel = -1;
                return false;
            }
        }

                public string  GetPrintStatus()
        {
            string sttatus = string.Empty;
            // The selected control is used here, so the matching property must have been set by
            // InitSDK.
            switch (this.printmodel)
            {
                case 1:
                    sttatus = ds620.GetPrintStatus();
                    break;
                case 2:
                    sttatus = dsrx1.GetPrintStatus();
                    break;

                default:
                    break;
            }

            return sttatus;
        }

        public string  GetSerialNmuber()
        {
            string sttatus = string.Empty;
            switch (this.printmodel)
            {
                case 1:
                    sttatus = ds620.GetSerialNmuber();
                    break;
                case 2:
                    sttatus = dsrx1.GetSerialNmuber();
                    break;

                default:
                    break;
            }

            return sttatus;
        }

          public int GetPICNmuber()
        {

            // -1 is what the caller gets when no control is selected.
            int sttatus = -1;
            switch (this.printmodel)
            {
                case 1:
                    sttatus = ds620.GetPICNmuber();
                    break;
                case 2:
                    sttatus = dsrx1.GetPICNmuber();
                    break;

                default:
                    break;
            }

            return sttatus;

        }


        public string GetMediaStr()
        {
            string sttatus = string.Empty;
            switch (this.printmodel)
            {
                case 1:
                    sttatus = ds620.GetMediaStr();
                    break;
                case 2:
                    sttatus = dsrx1.GetMediaStr();
                    break;

                default:
                    break;
            }

            return sttatus;

        }


    }

}

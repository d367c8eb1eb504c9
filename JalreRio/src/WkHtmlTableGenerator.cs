/*
 * Wraps row HTML into a page with a table and supplies the JavaScript that handles touch selection
 * of its rows. When bJavaScriptNotLimited is set, rows are wired through the INTERNAL_ON_CLICK
 * properties to call startPress with a 500 ms long-press delay; otherwise they navigate on click.
 * JavaScriptEvents picks one of three script variants by environment. Each variant keeps the
 * pressed row in shared variables and asks C# to store and return the rows' original colors.
 * Generate joins head, style, script, table attributes and the row HTML into a new element.
 */
using System;

namespace JalreRio
{
public class WkHtmlTableGenerator : WkHtmlGenerator, IWkRequiresJavaScript
{
    /// <summary>
    /// Raw text placed inside the table start tag; it is trimmed and never null.
    /// </summary>
    private string m_TableAttributes;

    /// <summary>
    /// Rebuilt on each read, so it follows the current value of bJavaScriptNotLimited. In the touch
    /// form INTERNAL_CLICK becomes pos in the script, and that value is what onClick and
    /// onLongClick receive. Both forms wrap the attribute in spaces so it can sit between other
    /// attributes.
    /// </summary>
    public static string     INTERNAL_ON_CLICK { get { if(bJavaScriptNotLimited) return " ontouchstart=\"startPress(this,500,'"+INTERNAL_CLICK+"')\" ";       else return " onclick=\"location.href='"+INTERNAL_CLICK+"'\" ";}}
    /// <summary>
    /// Same pattern, with INTERNAL_CLICK_EXTRA as the pressed value.
    /// </summary>
    public static string INTERNAL_ON_CLICKEXTRA { get { if(bJavaScriptNotLimited) return " ontouchstart=\"startPress(this,500,'"+INTERNAL_CLICK_EXTRA+"')\" ";   else return " onclick=\"location.href='"+INTERNAL_CLICK_EXTRA+"'\" ";}}
    /// <summary>
    /// Same pattern, with INTERNAL_CLICK_EXTRA_2 as the pressed value.
    /// </summary>
    public static string INTERNAL_ON_CLICKEXTRA_2 { get { if(bJavaScriptNotLimited) return " ontouchstart=\"startPress(this,500,'"+INTERNAL_CLICK_EXTRA_2+"')\" ";   else return " onclick=\"location.href='"+INTERNAL_CLICK_EXTRA_2+"'\" ";}}
    /// <summary>
    /// Style for the table that blocks text selection and the touch callout, so holding a row for a
    /// long press does not select its text.
    /// </summary>
    public static readonly string NoSelectListItemsCss = " -webkit-touch-callout: none; -webkit-user-select: none; -khtml-user-select: none; -moz-user-select: none; -ms-user-select: none; user-select: none; ";

    // Method that generates client side javascript.
    // This method automatically checks the platform on which it is running.
    public static string JavaScriptEvents(string selectedColor, bool multiselect, bool selectAll, int selectedPos)
    {
        // Environments not flagged XForm get the script that can also preselect and scroll to
        // selectedPos; the XForm variants drop that argument.
        if(!WkEnvironment.Instance.IsXForm) 
            return JavaScriptEventsAndroid(selectedColor, multiselect, selectAll, selectedPos);
        // For XForm the choice passes to JavaScriptEventsXForm, which branches on the operating
        // system.
        return JavaScriptEventsXForm(selectedColor, multiselect, selectAll);
    }

    // Method that generates client side javascript for Android devices
    public static string JavaScriptEventsAndroid(string selectedColor, bool multiselect, bool selectAll, int selectedPos)
    {
        // An empty color falls back to a fixed highlight color.
        if (String.IsNullOrEmpty(selectedColor)) selectedColor = "#727271";
        // selectAll only applies with multiselect, so a single-select list never starts with every
        // row highlighted.
        if (!multiselect) selectAll = false;
        
        // The script shares obj (the pressed row) and pos (its id) among handlers and calls C#
        // synchronously through an injected CSharp object. Init highlights rows with ids counting
        // up from 0, stopping at the first gap after id 3 or at 10000; otherwise it highlights and
        // scrolls to row selectedPos. setSelected saves old backgrounds via SetColorSelect, keyed
        // by pos and by "." for the row or the child index, and setUnSelected restores them via
        // GetColor. Above SdkInt 19 a keyup handler moves selectedPos with the up and down arrows,
        // bounded by row 0 and the last existing id, and Enter calls onClick.
        return @"
         <script type=""text/javascript"">
            var timer;
            var longPressRaised;
            var multiselect = "+multiselect.ToString().ToLower()+@";
            var selectedColor = """+selectedColor+@""";
            var selectAll = "+selectAll.ToString().ToLower()+@";
            var selectedPos = "+selectedPos.ToString().ToLower()+@";
            var pos ="""";
            var obj;
            var nodes;
            var isClickable;

            function Init(o) {
               CSharp.Lock();
               if (selectAll) {
                  pos = 0;
                  do {
                     obj = document.getElementById(pos);
                     if (pos > 3 && !obj)
                        break;
                     if (obj) setSelected();
                     pos++;
                  } while(pos < 10000);
               } else {
                  obj = document.getElementById(selectedPos);
                  if (obj) {
                     setSelected();
                     obj.scrollIntoView(true);
                  }
               }
            }

            function setSelected() {
               if (obj.style) {
                  CSharp.SetColorSelect(pos, ""."", window.getComputedStyle(obj).backgroundColor);
                  obj.style.backgroundColor=selectedColor;
               }
               nodes = obj.childNodes;
               for(i=0; i<nodes.length; i++) {
                  if (nodes[i].style) {
                     CSharp.SetColorSelect(pos, i, window.getComputedStyle(nodes[i]).backgroundColor);
                     nodes[i].style.backgroundColor=selectedColor;
                  }
               }
            }
           
            function setUnSelected() {
               nodes = obj.childNodes;

               for(i=0; i<nodes.length; i++)
                  if (nodes[i].style)
                     nodes[i].style.backgroundColor = CSharp.GetColor(pos, String(i));
               
               if (obj.style)
                  obj.style.backgroundColor=CSharp.GetColor(pos, ""."");
            }

            function startPress(o, timeInMs,TR) {
               if (isClickable == true)
               {
                  return;
               }

               pos = TR;
               obj = o;
               if (!multiselect) 
                  setSelected(obj);
               isClickable = true;

               timer = setTimeout(function() { 
                  if(isClickable){
                     if(CSharp.onLongClick(pos)){
                        longPressRaised = true;
                        isClickable = false;
                     }else{
                        longPressRaised = false;
                     }
                  }
                  /*clearTimeout(timer);*/
                  timer = undefined;
               }, timeInMs)
            };

            ontouchend = function() 
            {
               /*clearTimeout(timer);*/
               timer = undefined;
               if (multiselect) {
                  if(!longPressRaised && isClickable) {
                     if (CSharp.IsSelected(pos)) 
                        setUnSelected();
                     else
                        setSelected(obj);
                  }
               } else {
                  setUnSelected();
                  if(!longPressRaised && isClickable){
                     CSharp.onClick(pos);
                     isClickable = false;
                  }
               }
               longPressRaised = false;
            };

            ontouchmove = function() {
               if (!multiselect) 
                  setUnSelected();
               /*clearTimeout(timer);*/
               timer = undefined;
               isClickable = false;
               longPressRaised = false;
            };
"+(SdkInt <= 19 ? string.Empty : @"window.addEventListener('keyup', (event)=>{
               event.stopPropagation();
               event.preventDefault();
               switch(event.keyCode){
                  case 38:
                     if(selectedPos <= 0 ){
                        break;
                     }
                     CSharp.Unselect(selectedPos);
                     setUnSelected();
                     obj = document.getElementById(selectedPos-=1);
                     setSelected(obj);
                     obj.focus();
                     break;
                  case 40:
                     if(!document.getElementById(selectedPos+1)){
                        break;
                     }
                     CSharp.Unselect(selectedPos);
                     if (obj) setUnSelected();
                     obj = document.getElementById(selectedPos+=1);
                     setSelected(obj);
                     obj.focus();
                     break;
                  case 13:
                     CSharp.onClick(selectedPos);
                     break;
                  default:
                     break;
               }
               });
") + @"
         </script>";
    }
    
    // Method that generates client side javascript for Android devices without dynamic JS code.
    public static string JavaScriptEventsXFormsAndroid(string selectedColor, bool multiselect, bool selectAll)
    {
        // Same default color and selectAll rule as the non-XForm builder.
        if (String.IsNullOrEmpty(selectedColor)) selectedColor = "#727271";
        // This script has no selectedPos, so with selectAll off Init highlights nothing.
        if (!multiselect) selectAll = false;
        
        // Touch handling matches the non-XForm script, but without selectedPos or key handling,
        // and with OnClick and OnLongClick capitalised. startPress ignores a press while another
        // is pending, highlights the row in single-select mode, and after timeInMs asks
        // OnLongClick; a true answer marks a long press and blocks the click. On touch end,
        // single-select restores colors and calls OnClick unless a long press or move happened;
        // multiselect toggles the row by asking IsSelected. A move does not stop the timer; the
        // timer's callback simply finds isClickable false.
        return @"
         <script type=""text/javascript"">
            var timer;
            var longPressRaised;
            var multiselect = "+multiselect.ToString().ToLower()+@";
            var selectedColor = """+selectedColor+@""";
            var selectAll = "+selectAll.ToString().ToLower()+@";
            var pos = """";
            var obj;
            var nodes;
            var isClickable;

            function Init(o)
            {
               if (selectAll)
               {
                  pos = 0;
                  do
                  {
                     obj = document.getElementById(pos);
                     if (pos > 3 && !obj)
                        break;
                     if (obj) setSelected();
                     pos++;
                  } while (pos < 10000);
               }
            }

            function setSelected()
            {
               if (obj.style)
               {
                  CSharp.SetColorSelect(pos, ""."", window.getComputedStyle(obj).backgroundColor);
                  obj.style.backgroundColor = selectedColor;
               }

               nodes = obj.childNodes;
               for (i = 0; i < nodes.length; i++)
               {
                  if (nodes[i].style)
                  {
                     CSharp.SetColorSelect(pos, i, window.getComputedStyle(nodes[i]).backgroundColor);
                     nodes[i].style.backgroundColor = selectedColor;
                  }
               }
            }

            function setUnSelected()
            {
               nodes = obj.childNodes;
               for (i = 0; i < nodes.length; i++)
               {
                  if (nodes[i].style)
                  {
                     nodes[i].style.backgroundColor = CSharp.GetColor(pos, i);
                  }
               }

               if (obj.style)
               {
                  obj.style.backgroundColor = CSharp.GetColor(pos, ""."");
               }
            }

            function startPress(o, timeInMs, TR)
            {
               if (isClickable == true)
               {
                  return;
               }
               pos = TR;
               obj = o;
               if (!multiselect)
                  setSelected(obj);
               isClickable = true;
               timer = setTimeout(function() {
                  if (isClickable)
                  {
                     if (CSharp.OnLongClick(pos))
                     {
                        longPressRaised = true;
                        isClickable = false;
                     }
                     else
                     {
                        longPressRaised = false;
                     }
                  }
                  //clearTimeout(timer);
                  timer = undefined;
               }, timeInMs);
            };

            ontouchend = function()
            {
               /*clearTimeout(timer);*/
               timer = undefined;
               if (multiselect)
               {
                  if (!longPressRaised && isClickable)
                  {
                     if (CSharp.IsSelected(pos))
                        setUnSelected();
                     else
                        setSelected(obj);
                  }
               }
               else
               {
                  setUnSelected();
                  if (!longPressRaised && isClickable)
                  {
                     CSharp.OnClick(pos);
                     isClickable = false;
                  }
               }
               longPressRaised = false;
            };
            
            ontouchmove = function()
            {
               if (!multiselect)
                  setUnSelected();
               /*clearTimeout(timer);*/
               timer = undefined;
               isClickable = false;
               longPressRaised = false;
            };
         </script>";
    }

    // Method to generate javascript base on XForm
    public static string JavaScriptEventsXFormsIOS(string selectedColor, bool multiselect, bool selectAll)
    {
        // The color default and the selectAll rule match the other builders.
        if (String.IsNullOrEmpty(selectedColor)) selectedColor = "#727271";
        // With selectAll on, Init saves and highlights only each row's own background here.
        if (!multiselect) selectAll = false;
        
        // Instead of an injected object, this script calls global functions such as OnClick or
        // GetColor, passing each its arguments as one JSON string. invokeCsharpMethodWithResult
        // appends a generated id to the arguments and stores the promise's resolve and reject
        // under that id. The promise settles only when resolvePromise is called with that id,
        // which also deletes the entry. Because GetColor, OnLongClick and IsSelected answer later,
        // color restore, the long-press flag and multiselect toggling happen in then callbacks.
        // Only the row's own background is saved and restored, not its child nodes.
        return @"
         <script type=""text/javascript"">
            var timer;
            var longPressRaised;
            var multiselect = "+multiselect.ToString().ToLower()+@";
            var selectedColor = """+selectedColor+@""";
            var selectAll = "+selectAll.ToString().ToLower()+@";
            var pos = """";
            var obj;
            var nodes;
            var isClickable;

            var promises = { };

            function generateUUID() {
               var d = new Date().getTime();
               var uuid = 'xxxxxxxx-xxxx-4xxx-yxxx-xxxxxxxxxxxx'.replace(/[xy]/g, function(c) {
                                                              var r = (d + Math.random()*16)%16 | 0;
                                                              d = Math.floor(d/16);
                                                              return (c=='x' ? r : (r&0x3|0x8)).toString(16);
                                                              });
               return uuid;
            };

            function resolvePromise(promiseId, data, error) {
               if (error) {
                  promises[promiseId].reject(data);
               } else {
                  promises[promiseId].resolve(data);
               }

               delete promises[promiseId];
            };

            function invokeCsharpMethod(methodName, params) {
               switch(methodName){
                  case 'Log':
                     Log(JSON.stringify(params));
                     break;
                  case 'OnClick':
                     OnClick(JSON.stringify(params));
                     break;
                  case 'GetColor':
                     GetColor(JSON.stringify(params));
                     break;
                  case 'OnLongClick':
                     OnLongClick(JSON.stringify(params));
                     break;
                  case 'SetColorSelect':
                     SetColorSelect(JSON.stringify(params));
                     break;
                  case 'IsSelected':
                     IsSelected(JSON.stringify(params));
                     break;
               }
            }

            function invokeCsharpMethodWithResult(methodName, params) {               
               var promise = new Promise(function(resolve, reject) {
                  var promiseId = generateUUID();
                  this.promises[promiseId] = { resolve, reject };
                  try {            
                     params.push(promiseId);
                     invokeCsharpMethod(methodName, params);
                  } catch(ex){
                     invokeCsharpMethod('Log', ex);
                  }
               });

               return promise;
            };
            

            function Init(o) {
               if (selectAll) {
                  pos = 0;
                  do {
                     obj = document.getElementById(pos);
                     if (pos > 3 && !obj)
                        break;
                     if (obj) setSelected();
                     pos++;
                  } while(pos < 10000);
               }
            }

             function setSelected() {
               if (obj.style) {
                  var params = [pos, ""."", window.getComputedStyle(obj).backgroundColor];  
                  invokeCsharpMethod('SetColorSelect', params);
                  obj.style.backgroundColor = selectedColor;
               }
/*
               here was code that sets color for child nodes
*/
            }

            function setUnSelected() {
/*
               here was code that sets color for child nodes
*/
               if (obj.style)
               {
                  var params = [pos, "".""];
                  invokeCsharpMethodWithResult('GetColor', params).then(function(data){
                     obj.style.backgroundColor = data;
                  });
               }
            }

            function startPress(o, timeInMs,TR) {  
               if (isClickable == true)
               {
                  return;
               } 
               pos = TR;
               obj = o;
               if (!multiselect) 
                  setSelected(obj);
               isClickable = true;
               timer = setTimeout(function() { 
                  if(isClickable){
                     invokeCsharpMethodWithResult('OnLongClick', [pos]).then(function(data){
                        if (data){
                           longPressRaised = true;
                           isClickable = false;
                        }else{
                           longPressRaised = false;
                        }
                     });
                  }
                  //clearTimeout(timer);
                  timer = undefined;
               }, timeInMs);
            };

            ontouchend = function(){
               /*clearTimeout(timer);*/
               timer = undefined;
               if (multiselect) {
                  if(!longPressRaised && isClickable) {
                     invokeCsharpMethodWithResult('IsSelected', [pos]).then(function(data){
                        if (data)
                           setUnSelected();
                        else
                           setSelected(obj);
                     });
                  }
               } else {
                  setUnSelected();
                  if(!longPressRaised && isClickable){
                     invokeCsharpMethod('OnClick', [pos]);
                     isClickable = false;
                  }
               }
               longPressRaised = false;
            };

            ontouchmove = function() {
               if (!multiselect) 
                  setUnSelected();
               /*clearTimeout(timer);*/
               timer = undefined;
               isClickable = false;
               longPressRaised = false;
            };
         </script>";
    }

    public static string JavaScriptEventsXForm(string selectedColor, bool multiselect, bool selectAll)
    {
        // Every OS value other than OS_ANDROID gets the promise-based script; Android keeps the
        // synchronous CSharp calls.
        if(WkEnvironment.Instance.OS != WkEnvironment.OS_ANDROID) 
            return JavaScriptEventsXFormsIOS(selectedColor, multiselect, selectAll);
        return JavaScriptEventsXFormsAndroid(selectedColor, multiselect, selectAll);
    }

    /// <summary>
    /// Empty defaults keep Generate's concatenation free of null text when a constructor does not
    /// set them.
    /// </summary>
    private string m_Head = "", m_End = "";
    public WkHtmlTableGenerator(string head, string end, string tableAttributes) 
    {
        // Head and end are trimmed; null or empty values leave the empty defaults.
        if(!String.IsNullOrEmpty(head)) m_Head = head.Trim();
        if(!String.IsNullOrEmpty(end)) m_End = end.Trim();
        if(String.IsNullOrEmpty(tableAttributes)) m_TableAttributes="";else m_TableAttributes=tableAttributes.Trim();
    }

    /// <summary>
    /// Head and end stay empty here, so Generate's output starts directly with the style text or
    /// the table.
    /// </summary>
    public WkHtmlTableGenerator(string tableAttributes) 
    {
        // Null or empty attributes become an empty string; any other value is trimmed.
        if(String.IsNullOrEmpty(tableAttributes)) m_TableAttributes="";else m_TableAttributes=tableAttributes.Trim();
    }

    /// <summary>
    /// These overrides hand out the static click attributes, so every instance shares one behavior.
    /// </summary>
    public override string InternalClickUrl { get { return INTERNAL_ON_CLICK; } }
    public override string InternalClickUrlExtra { get { return INTERNAL_ON_CLICKEXTRA; } }
    public override string InternalClickUrlExtra2 { get { return INTERNAL_ON_CLICKEXTRA_2; } }

    public override WkHtmlElement Generate(WkHtmlElement html, string style=null)
    {
        // A null row buffer yields null rather than an empty page.
        if(html == null) return null;
        // An empty style falls back to GlobalCustomStyle, which is placed right after m_Head as
        // raw text.
        if(String.IsNullOrEmpty(style)) style = GlobalCustomStyle;
        // The full form adds style, the selection script, the closing head tag, an opening body
        // and a table with selection blocked, then m_End. The limited form emits only m_Head and
        // the bare table.
        if(bJavaScriptNotLimited)
        {
            // The no-select CSS goes into an inline style attribute on the table only.
            string style1 = "style=\""+NoSelectListItemsCss+"\" ";
            // m_Head has to open the document and head itself, since only the closing head tag is
            // added here. The script is single-select, with selectedPos -1 and a fixed highlight
            // color.
            return new WkHtmlElement(m_Head+style+JavaScriptEvents("#b0b3b8", false, false, -1)+"</head>"+"<body>"+"<table "+style1+m_TableAttributes+" >"+
                html.ToHtmlString()+"</table>"+m_End);
        } else 
            return new WkHtmlElement(m_Head+"<table "+m_TableAttributes+" >"+html.ToHtmlString()+"</table>");
    }
}
}

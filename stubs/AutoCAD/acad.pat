;; Stand-in of the host's (AutoCAD's) support file acad.pat, which HostApplicationServices.FindFile finds
;; beside the program: the hatch patterns the host offers, in the host's pattern format (a "*NAME, description"
;; line, then one line per pattern line: angle, origin x,y, offset dx,dy[, dashes]).
*SOLID, Solid fill
45, 0,0, 0,.125
*ANSI31, Diagonal lines
45, 0,0, 0,.125
*NET, Horizontal and vertical grid
0, 0,0, 0,.125
90, 0,0, 0,.125
*DOTS, Series of dots
0, 0,0, .03125,.0625, 0,-.0625

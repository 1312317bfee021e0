lexer grammar CalvaVelLexer;

@header {
using System.Globalization;
using CalvaVel.Tools.Visitors;
}

@members {
    private readonly bool _enableExpandedVariableNames;
    private readonly char _listSeparator = ',';
    private readonly char _decimalSeparator = '.';

    public CalvaVelLexer(ICharStream input, bool enableExpandedVariableNames, CultureInfo locale)
        : this(input)
    {
        _enableExpandedVariableNames = enableExpandedVariableNames;
        var separators = TokenUtilities.GetCultureDependentSeparators(locale ?? CultureInfo.InvariantCulture);
        _listSeparator = separators.ListSeparator;
        _decimalSeparator = separators.DecimalSeparator;
    }

    private bool IsListSeparator(int c) { return c == _listSeparator; }

    private bool IsDecimalSeparator(int c) { return c == _decimalSeparator; }

    // A '%]' outside an html block leaves the mode as it is, so that the parser reports the token.
    public override int PopMode() { return _modeStack.Count > 0 ? base.PopMode() : _mode; }
}

// Script mode: token types 1-31

UnaryOperator : N O T ;
Minus : '-' ;
Plus : '+' ;
Eq : '=' ;
SixthLevelBinaryOperator : '^' ;
FifthLevelBinaryOperator : '*' | '/' | M O D ;
FourthLevelBinaryOperator : '&' ;
ThirdLevelBinaryOperator : '<' | '>' | '<=' | '>=' ;
SecondLevelBinaryOperator : '!=' | '<>' ;
FirstLevelBinaryOperator : A N D ;
ZeroLevelBinaryOperator : O R ;

NumberToken : Digit+ ( {IsDecimalSeparator(_input.La(1))}? . Digit+ )? ;
BooleanToken : T R U E | F A L S E ;
StringToken : '"' ( ~'"' | '""' )* '"' ;

LParen : '(' ;
RParen : ')' ;
LCurlyBrace : '{' ;
RCurlyBrace : '}' ;
ListSeparator : {IsListSeparator(_input.La(1))}? . ;
DecimalSeparator : {IsDecimalSeparator(_input.La(1))}? . ;

BeginUnverifiedPerl : B E G I N Blank+ U N V E R I F I E D Blank+ P E R L -> pushMode(PERL) ;
BeginHtml : B E G I N Blank+ H T M L -> pushMode(HTML) ;
EndScript : '%]' -> popMode ;

If : I F ;
ElseIf : E L S E Blank+ I F ;
Else : E L S E ;

Symbol
    : Letter WordCharacter* ( '.' Digit+ )*
    | {_enableExpandedVariableNames}? Letter WordCharacter* ( '.' WordCharacter+ )+
    ;

Comment : '//' ~[\r\n]* ;
NewLine : '\r'? '\n' | '\r' ;
Whitespace : Blank+ -> channel(HIDDEN) ;

// '==' is one token, so that its own message is given; an unclosed quote and any other character are errors.
ErrorCharacter : '==' | . ;

mode HTML;

BeginScript : '[%' -> pushMode(DEFAULT_MODE) ;
EndHtml : E N D Blank+ H T M L -> popMode ;
HtmlWhitespace : [ \t\r\n]+ ;
HtmlInput : ~[ \t\r\n[]+ | '[' ;

mode PERL;

EndUnverifiedPerl : E N D Blank+ U N V E R I F I E D -> popMode ;
PerlWhitespace : [ \t\r\n]+ ;
PerlContent : ~[ \t\r\n]+ ;

fragment Blank : [ \t] ;
fragment Digit : [0-9] ;
fragment Letter : [a-zA-Z] ;
fragment WordCharacter : [a-zA-Z0-9_] ;

fragment A : [aA] ; fragment B : [bB] ; fragment D : [dD] ; fragment E : [eE] ; fragment F : [fF] ;
fragment G : [gG] ; fragment H : [hH] ; fragment I : [iI] ; fragment L : [lL] ; fragment M : [mM] ;
fragment N : [nN] ; fragment O : [oO] ; fragment P : [pP] ; fragment R : [rR] ; fragment S : [sS] ;
fragment T : [tT] ; fragment U : [uU] ; fragment V : [vV] ;
